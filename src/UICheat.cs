/*
 * Builds a debug menu at startup by cloning buttonSource under the grid once per cheat, and routes
 * each click to a handler that changes saved user data, inventory, skins or game state. Robot
 * fight, run episode and "Show" buttons share one handler per kind. The fight and episode handlers
 * find the clicked object's position in their list, and the show handler reads the button's label.
 * The gem and coin handlers do nothing until Start has cached the user data manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LORVINEX
{
	public class UICheat : UIBase
	{
		
		/// <summary>
		/// Template cloned for every button. Its UIWidget size sets the grid cell size, and its
		/// child named "Label" receives the button text.
		/// </summary>
		public GameObject buttonSource;

		
		public UIGrid grid;

		
		public UIScrollView scrollView;

		/// <summary>
		/// Cached object of the grid. It stays null when grid is unset, and then Start builds no
		/// buttons at all.
		/// </summary>
		private GameObject goGrid;

		/// <summary>
		/// Run episode buttons in creation order. A button's position here is the episode number
		/// that OnPlayRun stores.
		/// </summary>
		private List<GameObject> listPlayRun = new List<GameObject>();

		/// <summary>
		/// Holds the "Show" buttons. OnShowUI gets the screen name from the label, not from the
		/// position in this list.
		/// </summary>
		private List<GameObject> listShowUI = new List<GameObject>();

		/// <summary>
		/// One slot per entry of GSRobot.GetFights, in the same order, so a button's position is
		/// the fight index stored as RobotCurrentLevel.
		/// </summary>
		private List<GameObject> listRobotFight = new List<GameObject>();

		/// <summary>
		/// Set at the end of Start. The gem and coin handlers skip their work while it is null.
		/// </summary>
		private UserDataMgr userDataMgr;

		
		public UICheat()
		{
		}

		
		public override void Start()
		{
			base.Start();
			Util.Log("CheatStart");
			if (this.grid != null)
			{
				this.goGrid = this.grid.gameObject;
			}
			if (this.goGrid != null && this.grid != null)
			{
				UIWidget buttonWidget = this.buttonSource.GetComponent<UIWidget>();
				if (buttonWidget != null)
				{
					// Each cell is the template size plus 2 units. For example, a 200x60 button
					// gives 202x62 cells and a small gap between buttons.
					this.grid.cellWidth = buttonWidget.width + 2;
					this.grid.cellHeight = buttonWidget.height + 2;
				}
				this.AddButton("Use Red Star", this.OnRedStar);
				this.AddButton("Use Blue Spade", this.OnBlueSpade);
				this.AddButton("Use Pink Heart", this.OnPinkHeart);
				this.AddButton("Use Yellow Diamond", this.OnYellowDiamond);
				this.AddButton("Use Green Clover", this.OnGreenClover);
				this.AddButton("Use Default Skin", this.OnDefaultSkin);
				this.AddButton("Use Cowboy Skin", this.OnCowboySkin);
				this.AddButton("Use RedDefaultTrail", this.OnRedDefaultTrail);
				this.AddButton("Use RedRainbowTrail", this.OnRedRainbowTrail);
				this.AddButton("Use RedSymbolTrail", this.OnRedSymbolTrail);
				this.AddButton("Use Default Red Skin", this.OnRedDefaultSkin);
				this.AddButton("Use Default Blue Skin", this.OnBlueDefaultSkin);
				this.AddButton("Use Default Pink Skin", this.OnPinkDefaultSkin);
				this.AddButton("Unlock Red_V2 Skin", this.OnRedV2Skin);
				this.AddButton("Unlock Blue_V2 Skin", this.OnBlueV2Skin);
				this.AddButton("Unlock Pink_V2 Skin", this.OnPinkV2Skin);
				this.AddButton("Use Jet", this.OnJet);
				this.AddButton("Use Lion", this.OnLion);
				this.AddButton("Use Eagle", this.OnEagle);
				this.AddButton("Use Bike", this.OnBike);
				this.AddButton("Use Tank", this.OnTank);
				this.AddButton("Robo-V Instant Win", this.OnRobotPlayerWin);
				this.AddButton("Robo-V Instant Lose", this.OnRobotPlayerLose);
				this.AddButton("Toggle Goals Debug", this.OnGoalsDebug);
				this.AddButton("Add Gems 10", this.OnAddGems10);
				this.AddButton("Add Gems 100", this.OnAddGems100);
				this.AddButton("Sub Gems 10", this.OnSubGems10);
				this.AddButton("Sub Gems 100", this.OnSubGems100);
				this.AddButton("Add Coins 100", this.OnAddCoins100);
				this.AddButton("Add Coins 1000", this.OnAddCoins1000);
				this.AddButton("Sub Coins 100", this.OnSubCoins100);
				this.AddButton("Sub Coins 1000", this.OnSubCoins1000);
				this.AddButton("Main Menu State", this.OnMainMenuState);
				this.AddButton("Run State", this.OnRunState);
				this.AddButton("Level Up", this.OnLevelUp);
				this.AddButton("Level Down", this.OnLevelDown);
				this.AddButton("Gain Exp", this.OnGainExtraXP);
				this.AddButton("Toggle Debug Display", this.OnToggleDebugDisplay);

				this.AddButton("Reset iOS Game Center Achievements", this.ResetGameCenterSandboxData);
				DataRobotFight[] fights = GSRobot.GetFights();
				for (int i = 0; i < fights.Length; i++)
				{
					DataRobotFight dataRobotFight = fights[i];
					// Null fights get no button but keep their place in the list, so the list
					// position stays the index in the fights array.
					if (!(dataRobotFight == null))
					{
						GameObject item = this.AddButton(string.Concat("Robot Fight ", dataRobotFight.kaijuName), this.OnRobotFight);
						this.listRobotFight.Add(item);
					}
					else
					{
						this.listRobotFight.Add(null);
					}
				}
				DataRunMode dataRunMode = GameMgr.Instance.GetDataRunMode();
				if (dataRunMode)
				{
					// One button per entry in infos, labelled with its zero-based index, so the
					// first reads "Play Run Ep 0".
					for (int j = 0; j < dataRunMode.infos.Length; j++)
					{
						GameObject button = this.AddButton(string.Concat("Play Run Ep ", j), this.OnPlayRun);
						this.listPlayRun.Add(button);
					}
				}

				UIMgr uiMgr = this.GetUIMgr();
				if (uiMgr != null)
				{
					// Each label is "Show " plus the uiSet key. OnShowUI strips that prefix to
					// recover the key, so both strings must stay in step.
					foreach (string name in uiMgr.uiSet.Keys)
					{
						GameObject button = this.AddButton(string.Concat("Show ", name), this.OnShowUI);
						this.listShowUI.Add(button);
					}
				}
				this.AddButton("Clear Saved Inventory Strings", this.OnResetCharStorePurchases);
				this.AddButton("Clear player offline high score", this.OnClearHighScore);

				this.AddButton("Reset Save Data", this.OnResetSaveData);
			}
			if (this.scrollView != null)
			{
				// Moves the scroll view back to the top and asks the grid to lay out the newly
				// added children.
				this.scrollView.ResetPosition();
			}
			if (this.grid)
			{
				this.grid.repositionNow = true;
			}
			// Cached only after every button exists. The gem and coin handlers check this field.
			this.userDataMgr = GameMgr.GetUDM();
		}

		
		private void Update()
		{
		}

		
		/// <summary>
		/// Repeats the layout reset from Start each time the menu finishes showing, so the grid is
		/// laid out again and the view returns to the top.
		/// </summary>
		public override void OnFinishedShow()
		{
			base.OnFinishedShow();
			if (this.scrollView != null)
			{
				this.scrollView.ResetPosition();
			}
			if (this.grid)
			{
				this.grid.repositionNow = true;
			}
		}

		/// <summary>
		/// Clones buttonSource under the grid, activates the clone, appends onClick to its click
		/// listener and writes text into its "Label" child. Returns the clone, or null when the
		/// grid, the template or the clone is missing. Callers keep the result so the shared
		/// handlers can recognise which button was clicked.
		/// </summary>
		private GameObject AddButton(string text, UIEventListener.VoidDelegate onClick)
		{
			if (!this.goGrid || !this.buttonSource)
			{
				return null;
			}
			GameObject child = NGUITools.AddChild(this.goGrid, this.buttonSource);
			if (!child)
			{
				return null;
			}
			NGUITools.SetActive(child, true);
			UIEventListener.Get(child).onClick += onClick;
			Transform labelTransform = child.transform.Find("Label");
			if (labelTransform && labelTransform.gameObject)
			{
				UILabel label = labelTransform.gameObject.GetComponent<UILabel>();
				if (label)
				{
					label.text = text;
				}
			}
			return child;
		}



		/// <summary>
		/// Acts only while the current game state is a GSRobot. It passes -9999 to AddHP on the
		/// player's Hitpoints. A missing manager, state, player object or component ends it
		/// silently, and the Debug.Log lines mark how far the chain got.
		/// </summary>
		public void OnRobotPlayerLose(GameObject go)
		{
			Debug.Log("trying to lose...");
			GameStateMgr gameStateMgr = this.GetGameStateMgr();
			if (gameStateMgr == null)
			{
				return;
			}
			Debug.Log("gsmgr present");
			GSRobot currentState = gameStateMgr.GetCurrentState() as GSRobot;
			if (currentState == null)
			{
				return;
			}
			Debug.Log("gs present");
			GameObject playerGO = currentState.GetPlayerGO();
			if (playerGO == null)
			{
				return;
			}
			Debug.Log("gsmgr player");
			Hitpoints hitpoints = playerGO.GetComponent<Hitpoints>();
			if (hitpoints != null)
			{
				hitpoints.AddHP(-9999);
			}
		}

		/// <summary>
		/// Same chain as OnRobotPlayerLose, except that the -9999 goes to the kaiju object's
		/// Hitpoints.
		/// </summary>
		public void OnRobotPlayerWin(GameObject go)
		{
			GameStateMgr gameStateMgr = this.GetGameStateMgr();
			if (gameStateMgr == null)
			{
				return;
			}
			GSRobot currentState = gameStateMgr.GetCurrentState() as GSRobot;
			if (currentState == null)
			{
				return;
			}
			GameObject kaijuGO = currentState.GetKaijuGO();
			if (kaijuGO == null)
			{
				return;
			}
			Hitpoints hitpoints = kaijuGO.GetComponent<Hitpoints>();
			if (hitpoints != null)
			{
				hitpoints.AddHP(-9999);
			}
		}

		/// <summary>
		/// Gems go through BoughtGems with "Cheat" labels. The subtract handlers pass negative
		/// amounts to the same call.
		/// </summary>
		public void OnAddGems10(GameObject go)
		{
			if (this.userDataMgr != null)
			{
				this.userDataMgr.BoughtGems(10, "Cheat", "cheat");
			}
		}

		public void OnAddGems100(GameObject go)
		{
			if (this.userDataMgr != null)
			{
				this.userDataMgr.BoughtGems(100, "Cheat", "cheat");
			}
		}

		public void OnSubGems10(GameObject go)
		{
			if (this.userDataMgr != null)
			{
				this.userDataMgr.BoughtGems(-10, "Cheat", "cheat");
			}
		}

		public void OnSubGems100(GameObject go)
		{
			if (this.userDataMgr != null)
			{
				this.userDataMgr.BoughtGems(-100, "Cheat", "cheat");
			}
		}

		/// <summary>
		/// Coins go through BoughtCoins with the signed amount. The subtract handlers below pass
		/// -100 and -1000.
		/// </summary>
		public void OnAddCoins100(GameObject go)
		{
			if (this.userDataMgr != null)
			{
				this.userDataMgr.BoughtCoins(100);
			}
		}

		public void OnAddCoins1000(GameObject go)
		{
			if (this.userDataMgr != null)
			{
				this.userDataMgr.BoughtCoins(1000);
			}
		}

		public void OnSubCoins100(GameObject go)
		{
			if (this.userDataMgr != null)
			{
				this.userDataMgr.BoughtCoins(-100);
			}
		}

		public void OnSubCoins1000(GameObject go)
		{
			if (this.userDataMgr != null)
			{
				this.userDataMgr.BoughtCoins(-1000);
			}
		}

		/// <summary>
		/// Finds the clicked object's position in listPlayRun, hides the active UI and stores that
		/// position as CurrentEpisode. For example, the third run button stores 2. A click from an
		/// object not in the list does nothing.
		/// </summary>
		public void OnPlayRun(GameObject go)
		{
			for (int i = 0; i < this.listPlayRun.Count; i++)
			{
				if (this.listPlayRun[i] == go)
				{
					UIMgr uiMgr = this.GetUIMgr();
					if (uiMgr != null)
					{
						uiMgr.HideActiveUI();
					}
					GameMgr.GetUDM().SetInt("CurrentEpisode", i);
					break;
				}
			}
		}

		/// <summary>
		/// Rebuilds the screen name by removing "Show " from the label text, then hides the active
		/// UI and shows that screen. For example, "Show Comics" shows "Comics". It returns early if
		/// the object, its Label child or the UILabel is missing.
		/// </summary>
		public void OnShowUI(GameObject go)
		{
			if (!go)
			{
				return;
			}
			Transform labelTransform = go.transform.Find("Label");
			if (!labelTransform)
			{
				return;
			}
			if (!labelTransform.gameObject)
			{
				return;
			}
			UILabel label = labelTransform.gameObject.GetComponent<UILabel>();
			if (!label)
			{
				return;
			}
			string uiName = label.text.Replace("Show ", string.Empty);
			UIMgr uiMgr = this.GetUIMgr();
			if (uiMgr != null)
			{
				uiMgr.HideActiveUI();
				uiMgr.ShowUI(uiName);
			}
		}

		public void OnResetSaveData(GameObject go)
		{
			// Nothing happens when no user data manager is found.
			if (this.GetUserDataMgr() != null)
			{
				this.GetUserDataMgr().ResetSaveData();
			}
		}
        /// <summary>
        /// Each ground handler writes a fixed name under CurrentRunnerGround. The sky handlers
        /// below do the same under CurrentRunnerSky.
        /// </summary>
        public void OnRedStar(GameObject go)
        {
            GameMgr.GetUDM().SetString("CurrentRunnerGround", "RedStar");
        }
        public void OnBlueSpade(GameObject go)
        {
            GameMgr.GetUDM().SetString("CurrentRunnerGround", "BlueSpade");
        }
        public void OnPinkHeart(GameObject go)
        {
            GameMgr.GetUDM().SetString("CurrentRunnerGround", "PinkHeart");
        }
        public void OnYellowDiamond(GameObject go)
        {
            GameMgr.GetUDM().SetString("CurrentRunnerGround", "YellowDiamond");
        }
        public void OnGreenClover(GameObject go)
        {
            GameMgr.GetUDM().SetString("CurrentRunnerGround", "GreenClover");
        }

        public void OnJet(GameObject go)
		{
			GameMgr.GetUDM().SetString("CurrentRunnerSky", "Jet");
		}

		public void OnBike(GameObject go)
		{
			GameMgr.GetUDM().SetString("CurrentRunnerSky", "Bike");
		}

		public void OnLion(GameObject go)
		{
			GameMgr.GetUDM().SetString("CurrentRunnerSky", "Lion");
		}

		public void OnTank(GameObject go)
		{
			GameMgr.GetUDM().SetString("CurrentRunnerSky", "Tank");
		}

		public void OnEagle(GameObject go)
		{
			GameMgr.GetUDM().SetString("CurrentRunnerSky", "Eagle");
		}

		/// <summary>
		/// Both this and OnRunState need the UI manager and the state manager to exist, because
		/// neither result is checked before use.
		/// </summary>
		public void OnMainMenuState(GameObject go)
		{
			this.GetUIMgr().HideActiveUI();
			this.GetGameStateMgr().SetState("mainmenu");
		}

		public void OnRunState(GameObject go)
		{
			this.GetUIMgr().HideActiveUI();
			this.GetGameStateMgr().SetState("prerun");
		}

		/// <summary>
		/// Same lookup as OnPlayRun, but over listRobotFight. The position is stored as
		/// RobotCurrentLevel, and the state then switches to "prerobot". Null fights keep their
		/// slots, so the position matches the index in GSRobot.GetFights.
		/// </summary>
		public void OnRobotFight(GameObject go)
		{
			for (int i = 0; i < this.listRobotFight.Count; i++)
			{
				if (this.listRobotFight[i] == go)
				{
					UIMgr uiMgr = this.GetUIMgr();
					if (uiMgr != null)
					{
						uiMgr.HideActiveUI();
					}
					GameMgr.GetUDM().SetInt("RobotCurrentLevel", i);
					this.GetGameStateMgr().SetState("prerobot");
					break;
				}
			}
		}

		public void OnGoalsDebug(GameObject go)
		{
			if (this.GetAchievementMgr() != null)
			{
				this.GetAchievementMgr().ToggleGoalsDebug();
			}
		}

		public void OnLevelUp(GameObject go)
		{
			// Level up goes through LevelUp, while level down subtracts 1 from PlayerLevel
			// directly without any lower limit.
			this.GetUserDataMgr().LevelUp();
		}

		public void OnLevelDown(GameObject go)
		{
			this.GetUserDataMgr().AddInt("PlayerLevel", -1, false);
		}

		public void OnGainExtraXP(GameObject go)
		{
			// Adds 5000 to BufferedExperience instead of to the level itself.
			this.GetUserDataMgr().AddInt("BufferedExperience", 5000, false);
		}

		/// <summary>
		/// Hides the menu. None of the buttons built in Start is wired to it.
		/// </summary>
		public void OnBackButton()
		{
			this.Hide();
		}

		public void OnToggleDebugDisplay(GameObject go)
		{
			GameMgr.GetUDM().ToggleBool("EnableDebugDisplay");
		}

		public void OnClearHighScore(GameObject go)
		{
			// Sets the stored distance to 1, not 0.
			GameMgr.GetUDM().SetInt("HighScoreDistance", 1);
		}

		public void OnResetCharStorePurchases(GameObject go)
		{
			GameMgr.Instance.GetInventoryMgr().ClearInventoryUDMStrings();
		}

		public void OnDefaultSkin(GameObject go)
		{
			// Skin and trail handlers assign a fixed name to a property on the skin manager.
			GameMgr.Instance.GetSkinMgr().CurrentMinionSetName = "Default";
		}

		public void OnCowboySkin(GameObject go)
		{
			GameMgr.Instance.GetSkinMgr().CurrentMinionSetName = "Cowboy";
		}

		public void OnRedRainbowTrail(GameObject go)
		{
			GameMgr.Instance.GetSkinMgr().CurrentRunnerTrail = "Rainbow";
		}
		public void OnRedSymbolTrail(GameObject go)
		{
			GameMgr.Instance.GetSkinMgr().CurrentRunnerTrail = "Symbol";
		}

		public void OnRedDefaultTrail(GameObject go)
		{
			GameMgr.Instance.GetSkinMgr().CurrentRunnerTrail = "Default";
		}

		public void OnRedDefaultSkin(GameObject go)
		{
			// The default skins are only selected. The V2 handlers below first add the item to the
			// inventory and then select it.
			GameMgr.Instance.GetInventoryMgr().SelectItem("lorvinex.sentaidefault01");
		}

		public void OnBlueDefaultSkin(GameObject go)
		{
			GameMgr.Instance.GetInventoryMgr().SelectItem("lorvinex.sentaidefault02");
		}

		public void OnPinkDefaultSkin(GameObject go)
		{
			GameMgr.Instance.GetInventoryMgr().SelectItem("lorvinex.sentaidefault03");
		}

		public void OnRedV2Skin(GameObject go)
		{
			GameMgr.Instance.GetInventoryMgr().AddItem("lorvinex.sentaioutfit01");
			GameMgr.Instance.GetInventoryMgr().SelectItem("lorvinex.sentaioutfit01");
		}

		public void OnBlueV2Skin(GameObject go)
		{
			GameMgr.Instance.GetInventoryMgr().AddItem("lorvinex.sentaioutfit02");
			GameMgr.Instance.GetInventoryMgr().SelectItem("lorvinex.sentaioutfit02");
		}

		public void OnPinkV2Skin(GameObject go)
		{
			GameMgr.Instance.GetInventoryMgr().AddItem("lorvinex.sentaioutfit03");
			GameMgr.Instance.GetInventoryMgr().SelectItem("lorvinex.sentaioutfit03");
		}

		public void ResetGameCenterSandboxData(GameObject go)
		{
		}
	}
}
