namespace LORVINEX {
	/// <summary>
	/// The title screen that GSLoading shows once the data is loaded. Its play button leaves it for
	/// the world map: GSLoading.Exit hides this screen and GSMainMenu.Enter shows UIWorldMap.
	/// </summary>
	public class UIMainMenu : UIBase {
		public void OnPlayButton() {
			if (GetGameStateMgr() != null)
				GetGameStateMgr().SetState("mainmenu");
		}
	}
}
