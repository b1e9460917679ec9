using UnityEngine;
using System.Collections;

namespace LORVINEX {
	/// <summary>
	/// Base of the goals under _Goals. A goal belongs to the player level set by its
	/// DataAchievementLevel; it starts when the player is at that level and its state is saved
	/// under GetPrefsName(). Subclasses check their condition in Update while Started and call
	/// SetState(Completed), which posts AchievementComplete {"description"} and UpdateGoals.
	/// </summary>
	public class DataAchievement : ALTBehaviour {
		public bool hidden;
		public int playerLevel;
		public string locDesc;
		public int debugTrackValue;
		public int debugTargetValue;

		protected AchievementState state = AchievementState.None;

		/// <summary>
		/// Waits a frame so DataAchievementLevel has set playerLevel and the user data is loaded.
		/// </summary>
		private IEnumerator Start() {
			GetAchievementMgr().Register(this);
			GetNotifyMgr().AddListener(NotifyType.PlayerLevelUp, OnPlayerLevelUp);
			yield return null;
			UpdateState();
		}

		private void OnDestroy() {
			if (GetNotifyMgr() != null)
				GetNotifyMgr().RemoveListener(NotifyType.PlayerLevelUp, OnPlayerLevelUp);
		}

		private void OnPlayerLevelUp(Notify n) {
			UpdateState();
		}

		/// <summary>
		/// Reads the saved state and starts the goal if it is new and of the player's level.
		/// </summary>
		private void UpdateState() {
			state = (AchievementState)GetUserDataMgr().GetInt(GetPrefsName(), (int)AchievementState.None);
			if (state == AchievementState.None && IsLevelValid())
				SetState(AchievementState.Started);
		}

		protected virtual void OnStateStart() {
		}

		protected void SetState(AchievementState s) {
			state = s;
			GetUserDataMgr().SetInt(GetPrefsName(), (int)s);
			if (s == AchievementState.Started) {
				OnStateStart();
			}
			else if (s == AchievementState.Completed) {
				Util.Log("Achievement complete: " + name);
				Hashtable h = new Hashtable();
				h["description"] = GetLocDesc();
				GetNotifyMgr().PostNotify(NotifyType.AchievementComplete, this, h);
				GetNotifyMgr().PostNotify(NotifyType.UpdateGoals, this);
			}
		}

		/// <summary>
		/// "Achievement.&lt;level&gt;.&lt;object name&gt;", e.g. "Achievement.2.Run500".
		/// </summary>
		protected string GetPrefsName() {
			return "Achievement." + playerLevel + "." + name;
		}

		public bool IsCompleted() {
			return state == AchievementState.Completed;
		}

		public bool IsLevelValid() {
			return GetUserDataMgr() != null && playerLevel == GetUserDataMgr().GetPlayerLevel();
		}

		public string GetLocDesc() {
			return Util.GetLoc(locDesc);
		}

		public string GetDebugString() {
			return name + " " + state + " " + debugTrackValue + "/" + debugTargetValue;
		}
	}
}
