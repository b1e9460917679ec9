using UnityEngine;
using System.Collections;

namespace LORVINEX {
	/// <summary>
	/// The experience bar of the stage summary. Initialize banks BufferedExperience into
	/// PlayerExperience; every time it reaches the target (TargetExperience, or targetExperience
	/// while that is unset) the player levels up and the rest carries over.
	/// </summary>
	public class ExperienceBar : ALTBehaviour {
		public int targetExperience = 1000;

		/// <summary>
		/// Returns true when at least one level was gained; UILevelUpReward is then shown.
		/// </summary>
		public bool Initialize() {
			UserDataMgr udm = GetUserDataMgr();
			if (udm == null)
				return false;

			int target = udm.GetInt(PrefsTypes.TargetExperience, targetExperience);
			int exp = udm.GetInt(PrefsTypes.PlayerExperience, 0) + udm.GetInt(PrefsTypes.BufferedExperience, 0);
			int levels = 0;
			while (exp >= target) {
				exp -= target;
				levels++;
			}
			udm.SetInt(PrefsTypes.BufferedExperience, 0);
			udm.SetInt(PrefsTypes.PlayerExperience, exp);

			UIProgressBar bar = GetComponent<UIProgressBar>();
			if (bar != null)
				bar.value = (float)exp / target;

			for (int i = 0; i < levels; i++)
				udm.LevelUp();
			if (levels > 0 && GetUIMgr() != null) {
				Hashtable h = new Hashtable();
				h["level"] = udm.GetPlayerLevel();
				GetUIMgr().ShowUI("UILevelUpReward", h);
			}
			return levels > 0;
		}
	}
}
