/*
 * Models run boosts as small logic objects: the base class answers every query with a neutral
 * value (no revive, zero head start, multipliers of 1) and each subclass overrides the one query
 * it changes. Create picks the subclass from the info's logic type and returns null for null info
 * or any unlisted type. Boosts that get used up set isDone and post a RunBoostConsumed
 * notification carrying their info, so callers can either poll IsDone or listen for the
 * notification.
 */
namespace LORVINEX
{
using UnityEngine;
using System.Collections;

public class RunBoostLogic {

	/// <summary>
	/// May be null when passed to a constructor directly; each subclass checks it and falls back to
	/// the neutral value.
	/// </summary>
	protected DataRunBoosts.Info info;
	protected bool isDone = false;

	//------------------------------------------------------
	public RunBoostLogic(DataRunBoosts.Info _info) {
		info = _info;
	}

	//------------------------------------------------------
	public DataRunBoosts.Info GetInfo() { return info; }
	public virtual bool IsDone() {
		return isDone;
	}

	//------------------------------------------------------
	public virtual bool CanRevive(RunnerController rc) {
		return false;
	}

	//------------------------------------------------------
	public virtual float GetHeadStartDist() {
		return 0.0f;
	}

	//------------------------------------------------------
	public virtual float GetPowerUpTimeMult() {
		return 1.0f;
	}

	//------------------------------------------------------
	public virtual float GetPowerUpDistMult() {
		return 1.0f;
	}

	//------------------------------------------------------
	protected virtual void NotifyConsumed() {
		var n = GameMgr.Instance.GetNotifyMgr();
		if(n == null) return;

		// Listeners read the consumed boost's info under the key "info".
		var data = new System.Collections.Hashtable();
		data.Add("info", info);
		n.PostNotify(NotifyType.RunBoostConsumed, this, data);
	}

	//------------------------------------------------------
	//Factories
	public static RunBoostLogic Create(DataRunBoosts.Info _info) {
		if(_info == null) return null;

		switch(_info.logic) {
			case DataRunBoosts.LogicType.Revive:
				return new RunBoostRevive(_info);

			case DataRunBoosts.LogicType.HeadStart:
				return new RunBoostHeadStart(_info);

			case DataRunBoosts.LogicType.PowerUpDist:
				return new RunBoostPowerUpDist(_info);

			case DataRunBoosts.LogicType.PowerUpTime:
				return new RunBoostPowerUpTime(_info);
		}

		return null;
	}
}

//------------------------------------------------------
public class RunBoostRevive : RunBoostLogic {
	/// <summary>
	/// Defaults to one revive; replaced by info.count when info is present.
	/// </summary>
	private int count = 1;

	//------------------------------------------------------
	public RunBoostRevive(DataRunBoosts.Info _info) : base(_info) {
		if(_info != null)
			count = _info.count;
	}

	//------------------------------------------------------
	public override bool CanRevive(RunnerController rc) {
		// Every call spends one revive and returns true; whenever count drops to zero or below,
		// the boost is marked done and notifies. Example: count 2, the first call leaves 1, the
		// second reaches 0 and notifies.
		count--;
		if(count <= 0) {
			isDone = true;
			NotifyConsumed();
		}

		return true;
	}
}

//------------------------------------------------------
public class RunBoostHeadStart : RunBoostLogic {

	//------------------------------------------------------
	public RunBoostHeadStart(DataRunBoosts.Info _info) : base(_info) {
	}

	//------------------------------------------------------
	public override float GetHeadStartDist() {
		// The first call with info marks the boost done, notifies and returns the distance; a
		// later call does all three again.
		if(info == null) return 0.0f;

		isDone = true;
		NotifyConsumed();
		return info.distance;
	}
}

//------------------------------------------------------
public class RunBoostPowerUpDist : RunBoostLogic {

	//------------------------------------------------------
	public RunBoostPowerUpDist(DataRunBoosts.Info _info) : base(_info) {
	}

	//------------------------------------------------------
	public override float GetPowerUpDistMult() {
		// Never sets isDone or notifies, so IsDone stays false for this boost.
		if(info == null) return 1.0f;

		return info.mult;
	}
}

//------------------------------------------------------
public class RunBoostPowerUpTime : RunBoostLogic {

	//------------------------------------------------------
	public RunBoostPowerUpTime(DataRunBoosts.Info _info) : base(_info) {
	}

	//------------------------------------------------------
	public override float GetPowerUpTimeMult() {
		if(info == null) return 1.0f;

		return info.mult;
	}
}
} //namespace
