using UnityEngine;

namespace LORVINEX
{
	public class GSLoading : GameState
	{
		private GameObject goLoading = null;
		private GameObject goUIRoot = null;

		public override void Enter()
		{
			Util.Log("Enter GSLoading");

			// add notify
			GameMgr.Instance.GetNotifyMgr().AddListener(NotifyType.LoadFinished, OnLoadFinished);
			
			// find loading game object
			goUIRoot = GameObject.Find("UI Root");
			goLoading = Util.Find(goUIRoot, "UILoading");
			if (goLoading != null) {
				Util.Log ("Found loading object");
				
				// start loading
				GameMgr.Instance.StartLoading();
			}
			else {
				// With no UILoading object, finish at once.
				OnLoadFinished(null);
			}
		}

		public override void Exit()
		{
			// remove notify
			GameMgr.Instance.GetNotifyMgr().RemoveListener(NotifyType.LoadFinished, OnLoadFinished);

			if (GetUIMgr() != null) {
				GetUIMgr().HideUI("UIMainMenu");
			}

			GameMgr.GetUDM().Save();
		}

		/// <summary>
		/// User data is loaded and initialised before any UI is shown. Multiplayer skips the main
		/// menu and goes straight to prerun.
		/// </summary>
		private void OnLoadFinished(Notify n)
		{
			Util.Log("OnLoadFinished");

			// load and init user data
			if (GetUserDataMgr() != null) {
				GetUserDataMgr().Load();
				GetUserDataMgr().Init();
			}

			// show ui
			if (GetUIMgr() != null) {
				if (!GameMgr.MultiPlayer) {
					GetUIMgr().ShowUI("UIMainMenu");
				}

				// The loading UI is destroyed only when UI Root was found.
				if (goUIRoot != null) {
					GetUIMgr().DestroyUI("UILoading");
				}
			}

			// switch to pre-run state
			// this wont work for single player game.
			if (GameMgr.MultiPlayer) {
				SwitchToGameState("prerun");
			}
		}
	}
}
