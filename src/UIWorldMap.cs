using UnityEngine;

namespace LORVINEX {
	/// <summary>
	/// The world map. Once it is up, it asks for a rating when the rating state says so (set after a
	/// first kaiju win, UserDataMgr.RateShowOnWM); rating or sending feedback moves the state on.
	/// </summary>
	public class UIWorldMap : UIBase {
		public override void OnFinishedShow() {
			base.OnFinishedShow();
			if (GetUserDataMgr().GetInt(PrefsTypes.CurrentRatingState) == (int)RateState.ShowOnWorldMap)
				GetUIMgr().ShowUI("UIRatingPrompt1");
		}
	}
}
