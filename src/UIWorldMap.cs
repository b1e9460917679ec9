using UnityEngine;
using System.Collections;

namespace LORVINEX {
	/// <summary>
	/// The map that GSMainMenu shows. Choosing a kaiju makes its fight (and the run toward it) the
	/// current one and opens UIKaijuSelect: locked while the player level is below the fight's,
	/// else ready to fight. The endless run goes through the city of the current run level with no
	/// kaiju at its end (GSRun reads the stored target -1 as endless). Once it is up, it asks for a
	/// rating when the rating state says so (set after a first kaiju win, UserDataMgr.RateShowOnWM);
	/// rating or sending feedback moves the state on.
	/// </summary>
	public class UIWorldMap : UIBase {
		public void OnKaijuSelect(int fightIndex) {
			GameObject go = GSRobot.GetFightDataObject(fightIndex);
			DataRobotFight drf = go != null ? go.GetComponent<DataRobotFight>() : null;
			if (drf == null)
				return;

			UserDataMgr udm = GetUserDataMgr();
			udm.SetInt("RobotCurrentLevel", fightIndex);
			udm.SetInt("RunCurrentLevel", drf.dataRunIndex);

			Hashtable param = new Hashtable();
			param.Add("mode", (int)(udm.GetPlayerLevel() < drf.playerLevel ? KaijuSelectMode.locked : KaijuSelectMode.fight));
			param.Add("datarobotfight", drf);
			GetUIMgr().ShowUI("UIKaijuSelect", param);
		}

		public void OnEndlessSelect() {
			GetUserDataMgr().SetInt(PrefsTypes.RunLevelTargetDistance, -1);
			GetGameStateMgr().SetState("prerun");
		}

		public override void OnFinishedShow() {
			base.OnFinishedShow();
			if (GetUserDataMgr().GetInt(PrefsTypes.CurrentRatingState) == (int)RateState.ShowOnWorldMap)
				GetUIMgr().ShowUI("UIRatingPrompt1");
		}
	}
}
