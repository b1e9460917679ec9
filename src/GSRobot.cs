/*
 * Runs one robot-versus-kaiju fight as a game state. Enter finds the "RobotMode" root, loads the
 * fight data for the stored level, finds the player and kaiju objects under that root, builds the
 * state machine and starts it in ComicsStart. The states are then driven mostly by notifications:
 * comic clicks lead to Generate, then Loadout and BoostLoadout or straight to Ready, which moves
 * on to Fighting. Win or loss events lead to Celebrate, then Finish (or the tutorial reward path),
 * and from there to Quit or StageRetry. One delay Counter is shared by the timed states, and the
 * canAttack flag acts as a single attack lock for both fighters.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using ArabicSupport;

namespace LORVINEX
{
	public class GSRobot : PlayableGameState
	{
		/// <summary>
		/// Pairs a transform with a world position taken when it was recorded, so ResetState can
		/// move the object back to that spot before each fight.
		/// </summary>
		struct ResetInfo
		{
			public Transform t;
			public Vector3 position;

			public ResetInfo(Transform _t, Vector3 _position)
			{
				t = _t;
				position = _position;
			}
		};

		/// <summary>
		/// The prefix is combined with a two-digit index by GetFightDataObject. The root is looked
		/// up as a whole by GetFights. Both hold the same text.
		/// </summary>
		private const string DATA_FIGHT_PREFIX = "_DataFight";
		private const string DATA_FIGHT_ROOT = "_DataFight";
		private const string DATA_ROBOT_MODE = "_DataRobot";

		GameObject goPlayer;
		GameObject goKaiju;
		GameObject goSwipeOverlay;
		bool isPlayerWin;

		DataRobotFight dataFight;
		int currFightLevel;

		/// <summary>
		/// Attack lock. RequestAttack hands it to the first caller, and OnAttackDone releases it.
		/// </summary>
		bool canAttack = true;
		/// <summary>
		/// Shared timer. Generate sets it to 1s, Celebrate to 4s or a configured value, and Quit
		/// and StageRetry to 0.1s, so only one timed state can use it at a time.
		/// </summary>
		Counter delay = new Counter(1.0f);
		FSM fsm = new FSM();

		/// <summary>
		/// Start positions of the player and kaiju. They are recorded once by InitResetData and
		/// cleared in Exit.
		/// </summary>
		List<ResetInfo> resetSet = new List<ResetInfo>();

		Camera mainCamera;
		/// <summary>
		/// Set once the fight's own intro comic has been shown, so a second click in ComicsStart
		/// moves on to Generate.
		/// </summary>
		bool hasPlayedVoltInComics = false;

		bool hasShownTutorialUILevelRewards = false;

		/// <summary>
		/// Boosts picked in the boost loadout. They are passed to the HUD in ReadyEnter and cleared
		/// by ResetState.
		/// </summary>
		List<DataRobotBoosts.Info> robotPlayerBoosts = new List<DataRobotBoosts.Info>();

		/// <summary>
		/// Cached run state, filled lazily by GetTotalCoinsFromSky, GetRunTimeElapsed and GetKills.
		/// </summary>
		GSRun gsRun;

		public GSRobot()
			:base()
		{
		}

		public override void Enter()
		{
			// The listeners added here are removed again in Exit. The kaiju/player win listeners
			// are added later, in ReadyEnter.
			base.Enter();
			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

			GetNotifyMgr().AddListener(NotifyType.PauseGame, OnPauseGame);
			GetNotifyMgr().AddListener(NotifyType.UnpauseGame, OnUnpauseGame);

			GetNotifyMgr().AddListener(NotifyType.UIPauseRetry, OnUIPauseRetry);
			GetNotifyMgr().AddListener(NotifyType.UIPauseQuit, OnUIPauseQuit);

			GetNotifyMgr().AddListener(NotifyType.RobotAttackStart, OnAttackStart);
			GetNotifyMgr().AddListener(NotifyType.RobotAttackDone, OnAttackDone);
			GetNotifyMgr().AddListener(NotifyType.UIReviveExpired, OnUIReviveExpired);

			GetNotifyMgr().AddListener(NotifyType.PlayerRevive, OnRobotPlayerRevive);
			GetNotifyMgr().AddListener(NotifyType.UISummaryContinue, OnUISummaryContinue);

			GetNotifyMgr().AddListener(NotifyType.LevelUpRewardUIClosed, OnLevelUpRewardUIClose);

			goBase = Util.Find(GameMgr.Instance.gameObject, "RobotMode");
			if(goBase != null)
				goBase.SetActive(true);

			goSwipeOverlay = Util.Find(GameMgr.Instance.gameObject, "SwipeOverlay");
			if(goSwipeOverlay != null)
				goSwipeOverlay.SetActive(true);

			// Mode data is looked up by the object name held in DATA_ROBOT_MODE and handed to
			// GameMgr only when found.
			DataRobotMode robotMode = GetDataRobotMode();
			if(robotMode != null)
				GameMgr.Instance.SetDataRobotMode(robotMode);

			// Make all Robot Kaijus invisible; they should be hidden in between fights.
			RobotKaiju[] kaijuSet = goBase.GetComponentsInChildren<RobotKaiju>();
			foreach(RobotKaiju k in kaijuSet)
			{
				if(k == null || k.gameObject == null)
					continue;

				k.gameObject.SetActive(false);
			}

			// Initialize data for this fight
			InitCurrentLevelData();
			// Order matters: InitKaiju needs dataFight from InitCurrentLevelData, both lookups
			// search goBase, and InitResetData records positions of the objects found here.
			// InitKaiju reactivates only this fight's kaiju after the hide loop above.
			InitPlayer();
			InitKaiju();
			InitFSM();
			InitResetData();

			// Only the player's target is set here. The kaiju's RobotFighter is not given a target
			// in this method.
			if(goPlayer != null)
			{
				RobotFighter f = goPlayer.GetComponent<RobotFighter>();
				if(f != null)
					f.goTarget = goKaiju;
			}

			// Both counters are increased on every entry, including retries that come back through
			// "prerun".
			UserDataMgr.AddToPrefsInt("PlayCount", 1);
			UserDataMgr.AddToPrefsInt("PlayCountRobot", 1);
			hasPlayedVoltInComics = false;
			// A fixed comic opens every fight. The first click on it may show the fight's own
			// intro comic (see OnUIComicsClicked).
			PlayVoltInComics();

			fsm.SetState("ComicsStart",true);

			// Set the camera theme (if any)
			mainCamera = Camera.main;
			if(mainCamera != null)
			{
				// The camera stays off until GenerateUpdate's delay is ready.
				mainCamera.enabled = false;

				if(dataFight != null)
				{
					foreach(Transform child in mainCamera.transform)
					{
						// Exactly the children named like the theme are turned on and all others
						// off. For example, with theme "Night", a child "Night" is activated and a
						// child "Day" is deactivated. With no dataFight, the children are left
						// untouched.
						if(Util.StringCompare(child.name, dataFight.theme) == 0) // child.name == dataFight.theme
							child.gameObject.SetActive(true);
						else
							child.gameObject.SetActive(false);
					}
				}
			}

			if(IsTutorial())
				hasShownTutorialUILevelRewards = false;
		}
		
		public override void Update()
		{
			base.Update();
			fsm.Update();
			
			{
				// Holding Shift and pressing W takes 1000000 HP from the kaiju, and pressing L
				// takes it from the player.
				if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				{
					GameObject go = null;
					if(Input.GetKeyDown(KeyCode.W))
						go = goKaiju;
					else if(Input.GetKeyDown(KeyCode.L))
						go = goPlayer;

					if(go != null)
					{
						Hitpoints hp = go.GetComponent<Hitpoints>();
						if(hp != null)
						{
							hp.AddHP(-1000000);
						}
					}
				}
			}
		}

		public override void Exit()
		{
			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

			// StopTutorial also stores TutorialRobotDone = 1, so leaving this state always marks
			// the robot tutorial as done.
			StopTutorial();

			if(goBase != null)
				goBase.SetActive(false);

			GetNotifyMgr().RemoveListener(NotifyType.PauseGame, OnPauseGame);
			GetNotifyMgr().RemoveListener(NotifyType.UnpauseGame, OnUnpauseGame);

			GetNotifyMgr().RemoveListener(NotifyType.UIPauseRetry, OnUIPauseRetry);
			GetNotifyMgr().RemoveListener(NotifyType.UIPauseQuit, OnUIPauseQuit);

			GetNotifyMgr().RemoveListener(NotifyType.RobotAttackStart, OnAttackStart);
			GetNotifyMgr().RemoveListener(NotifyType.RobotAttackDone, OnAttackDone);
			GetNotifyMgr().RemoveListener(NotifyType.UIReviveExpired, OnUIReviveExpired);

			GetNotifyMgr().RemoveListener(NotifyType.PlayerRevive, OnRobotPlayerRevive);
			GetNotifyMgr().RemoveListener(NotifyType.UISummaryContinue, OnUISummaryContinue);

			GetNotifyMgr().RemoveListener(NotifyType.LevelUpRewardUIClosed, OnLevelUpRewardUIClose);

			// These two are registered in ReadyEnter and may already have been removed by EndGame.
			GetNotifyMgr().RemoveListener(NotifyType.RobotKaijuWin, OnKaijuWin);
			GetNotifyMgr().RemoveListener(NotifyType.RobotPlayerWin, OnPlayerWin);

			// Forcibly save when quitting
			GameMgr.GetUDM().Save();

            GetUIMgr().HideUI("UIHUDRobot");
            GetUIMgr().HideUI("UIRobotLoadout");
			GetUIMgr().HideUI("UIRobotTitleCard");
			GetUIMgr().HideUI("UIStageSummary");
			GetUIMgr().HideUI("UIRevive");
			// Clearing the list lets the next Enter record fresh start positions, because
			// InitResetData only fills an empty list.
			resetSet.Clear();

			goPlayer = null;
			goKaiju = null;

			GameObject.Destroy(goBase);
			base.Exit();
		}

		public override GameObject GetPlayerGO()
		{
			return goPlayer;
		}

		public GameObject GetKaijuGO()
		{
			return goKaiju;
		}

		public override GameObject GetRootGO()
		{
			return goBase;
		}

		public void ComicsStartEnter()
		{
            // While a comic is shown the game cannot be paused. ComicsStartExit restores pausing.
            GetNotifyMgr().AddListener(NotifyType.UIComicsClicked, OnUIComicsClicked);

			isPausable = false;
		}

		public void ComicsStartUpdate()
		{
		}

		public void ComicsStartExit()
		{
            GetNotifyMgr().RemoveListener(NotifyType.UIComicsClicked, OnUIComicsClicked);

			isPausable = true;
		}

		public void ComicsEndEnter()
		{
            GetNotifyMgr().AddListener(NotifyType.UIComicsClicked, OnUIComicsClicked);

			// Stops any fight logic still running before the ending comic plays.
			GetNotifyMgr().PostNotify(NotifyType.RobotStopFight, this);

			isPausable = false;
		}
		
		public void ComicsEndUpdate()
		{
		}
		
		public void ComicsEndExit()
		{
            GetNotifyMgr().RemoveListener(NotifyType.UIComicsClicked, OnUIComicsClicked);

			isPausable = true;
		}

		public void GenerateEnter()
		{
			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

			// The click that follows the title card is handled by the last branch of
			// OnUIComicsClicked, which picks Ready or Loadout.
			GetNotifyMgr().AddListener(NotifyType.UIComicsClicked, OnUIComicsClicked);

			GetUIMgr().HideUI(GameMgr.Instance.GetDataConstants().robotLoadingScreenName);
			GetUIMgr().HideUI("UIHUDRobot");
			GetUIMgr().HideUI("UIRobotLoadout");
			GetUIMgr().HideUI("UIRobotBoosts");

			Hashtable h = new Hashtable();
			h.Add("kaijuname", GetKaijuName());
			h.Add("kaijudesc", GetKaijuDesc());
			h.Add("kaijusprite", GetKaijuSprite());
			GetUIMgr().ShowUI("UIRobotTitleCard", h);
			
			AudioMgr audioMgr = GameMgr.Instance.GetAudioMgr();
			if(audioMgr != null && dataFight != null)
			{
				audioMgr.PlaySFX(dataFight.clipTitleCard);
			}

			if(goPlayer != null)
				goPlayer.SetActive(true);
			if(goKaiju != null)
				goKaiju.SetActive(true);

			// Puts the fighters back at their recorded positions and broadcasts Init. This happens
			// before GenerateExit applies the fight data.
			ResetState();

			delay.SetLimit(1f);
			delay.Reset();
			
			canAttack = true;
		}
		
		/// <summary>
		/// This method never changes state. Leaving Generate is done by OnUIComicsClicked.
		/// </summary>
		public void GenerateUpdate()
		{
			delay.Update(Time.deltaTime);

			if(delay.IsReady())
			{
				GetNotifyMgr().PostNotify(NotifyType.RobotGenerateFinished, this);
				if(mainCamera != null) mainCamera.enabled = true;
			}
		}

		public void GenerateExit()
		{
			// Runs after ResetState's Init broadcast, so the fight-specific setup on both fighters
			// comes after the generic Init.
			ApplyDataFight();
		}

		public void BoostLoadoutEnter()
		{
			GetNotifyMgr().AddListener(NotifyType.RobotBoostLoadoutDone, OnBoostLoadoutDone);
			GetUIMgr().ShowUI("UIRobotBoosts");
		}
		
		public void BoostLoadoutUpdate()
		{
		}
		
		public void BoostLoadoutExit()
		{
			GetNotifyMgr().RemoveListener(NotifyType.RobotBoostLoadoutDone, OnBoostLoadoutDone);
		}

		public void LoadoutEnter()
		{
			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

			// OnRobotLoadoutDone removes this listener itself, which is why LoadoutExit is empty.
			GetNotifyMgr().AddListener(NotifyType.RobotLoadoutDone, OnRobotLoadoutDone);
			GetTutorialMgr().StartTutorial("_DataRobotLoadoutTutorial");
			GetUIMgr().ShowUI("UIRobotLoadout");
		}

		public void LoadoutUpdate()
		{
		}

		public void LoadoutExit()
		{
		}
		
		public void ReviveEnter()
		{
		}
		
		public void ReviveUpdate()
		{
		}
		
		public void ReviveExit()
		{
		}

		public void ReadyEnter()
		{
			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);
			// From here until EndGame or Exit, a win or loss event moves the machine to Celebrate.
			GetNotifyMgr().AddListener(NotifyType.RobotKaijuWin, OnKaijuWin);
			GetNotifyMgr().AddListener(NotifyType.RobotPlayerWin, OnPlayerWin);

			Hashtable d = new Hashtable();
			// The HUD receives "playerboosts" only when at least one boost was chosen. Otherwise
			// it gets an empty table.
			if(robotPlayerBoosts.Count > 0)
				d["playerboosts"] = robotPlayerBoosts;

			GetUIMgr().ShowUI("UIHUDRobot", d); 

			AudioMgr audioMgr = GameMgr.Instance.GetAudioMgr();
			if(dataFight != null && dataFight.info != null && audioMgr != null && dataFight.info.bgMusic != null)
				audioMgr.SetBGMusic(dataFight.info.bgMusic);

			// Fight level 0 is the tutorial (see IsTutorial).
			if(currFightLevel == 0)
			{
				TutorialMgr tutorialMgr = GameMgr.Instance.GetTutorialMgr();
				if(tutorialMgr != null)
					tutorialMgr.StartTutorial("_DataRobotTutorial");
			}
		}

		public void ReadyUpdate()
		{
			// Ready lasts until its first update, then goes straight to Fighting.
			fsm.SetState("Fighting", false);
		}

		public void ReadyExit()
		{
		}

		public void FightingEnter()
		{
			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);
			GetNotifyMgr().PostNotify(NotifyType.RobotStartFight, this);
		}

		public void FightingUpdate()
		{
		}

		public void FightingExit()
		{
			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);
			GetNotifyMgr().PostNotify(NotifyType.RobotStopFight, this);
		}

		public void CelebrateEnter()
		{
			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);
			
			// Hide all Tutorial text bubbles immediately upon entering Celebrate
			StopTutorial();
			
			// Default of 4 seconds, replaced by robotCelebrateDelay whenever the constants object
			// exists.
			delay.SetLimit(4f);
			if(GameMgr.Instance.GetDataConstants() != null)
			{
				delay.SetLimit(GameMgr.Instance.GetDataConstants().robotCelebrateDelay);
			}

			delay.Reset();
		}
		
		public void CelebrateUpdate()
		{
			bool isDone = true;

			delay.Update(Time.deltaTime);
			if(!delay.IsReady())
			{
				return;
			}
			
			// Both fighters must be in Idle or Dead before moving on. Otherwise the check repeats
			// on the next frame, after the delay has already run out.
			if(!Util.IsAnimationPlaying(goPlayer, "Idle") && !Util.IsAnimationPlaying(goPlayer, "Dead"))
			{
				isDone = false;
			}

			if(!isDone)
				return;

			if(!Util.IsAnimationPlaying(goKaiju, "Idle") && !Util.IsAnimationPlaying(goKaiju, "Dead"))
			{
				isDone = false;
			}

			if(!isDone)
				return;

			// The tutorial never changes state here, so this branch runs again every frame. The
			// flag in ShowTutorialUILevelRewards keeps the reward UI from opening twice, and
			// closing it leads to CheckEnd.
			if(IsTutorial())
			{
				// We forcibly set PlayerExperience to 0, so we can't use
				// GetExpReward/FromPlayerCurrentLevel

				if(GetUserDataMgr() != null)
				{
					GetUserDataMgr().SetInt("BufferedExperience", 0);
					GetUserDataMgr().SetInt("PlayerExperience", 0);
				}
				UserDataMgr udm = GetUserDataMgr();
				if(udm == null)
				{
					Util.LogWarning("GSRobot: ShowStageSummary: UDM is null; aborting showing UIStageSummary");
					return;
				}
				udm.SetInt("TutorialRunDone", 1);
				udm.SetInt("TutorialVehDone", 1);
				GetNotifyMgr().PostNotify(NotifyType.RunVehicleTutorialDone, this);

                ShowTutorialUILevelRewards();
			}
			else
			{
				fsm.SetState("Finish", false);
			}
		}

		public void CelebrateExit()
		{
			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);
		}

		public void FinishEnter()
		{
			// Without fight data, Finish shows nothing and adds no listener, so the machine stays
			// here.
			if(dataFight == null)
				return;

			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

			GetNotifyMgr().AddListener(NotifyType.UIRobotSummaryClicked, OnDismissSummary);
            
			// A win ends the game at once. A non-tutorial loss offers a revive first. A tutorial
			// loss does neither.
			if(isPlayerWin)
			{
				EndGame ();
			}
			else if(!IsTutorial())
				GetUIMgr().ShowUI("UIRevive");

		}

		public void FinishUpdate()
		{
		}

		public void FinishExit()
		{
			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);
			GetUIMgr().HideUI("UIRevive");
		}

		void QuitCleanUpComponents()
		{
			// Needs both fighters. It resets their animations and removes every
			// RobotAttackBehaviour on them, so no attack keeps running during the short wait
			// before the state change.
			if(goPlayer == null || goKaiju == null)
				return;

			ResetFighterAnims();

			RobotAttackBehaviour[] abPlayer = goPlayer.GetComponents<RobotAttackBehaviour>();
			RobotAttackBehaviour[] abKaiju = goKaiju.GetComponents<RobotAttackBehaviour>();

			foreach(RobotAttackBehaviour ab in abPlayer)
			{
				GameObject.Destroy(ab);
			}

			foreach(RobotAttackBehaviour ab in abKaiju)
			{
				GameObject.Destroy(ab);
			}
		}

		void QuitCleanUpHUD()
		{
			// goBase must still exist here. Exit later destroys it.
			goBase.SetActive(false);
			
			GetUIMgr().HideUI("UIPause");
			GetUIMgr().HideUI("UIHUDRobot");
			GetUIMgr().HideUI("UIStageSummary");
			GetUIMgr().HideUI("UIRevive");
		}

		public void QuitEnter()
		{
			QuitCleanUpComponents();
			// Only the limit is set. QuitUpdate waits for IsReady before leaving for the main
			// menu.
			delay.SetLimit(0.1f);
		}

		public void QuitUpdate()
		{
			delay.Update(Time.deltaTime);
			if(!delay.IsReady())
				return;

			QuitCleanUpHUD();
			GetGameStateMgr().SetState("mainmenu");
		}

		public void QuitExit()
		{
		}
		
		public void StageRetryEnter()
		{
			QuitCleanUpComponents();
			delay.SetLimit(0.1f);
		}

		public void StageRetryUpdate()
		{
			delay.Update(Time.deltaTime);
			if(!delay.IsReady())
				return;

			QuitCleanUpHUD();
			// Retry goes to the "prerun" game state rather than re-entering this one directly.
			GetGameStateMgr().SetState("prerun");
		}
		
		public void StageRetryExit()
		{
		}

		public void OnUIComicsClicked(Notify n)
		{
			Util.Log("OnUIComicsClicked");

            // The result depends on the current state. In ComicsStart the click either shows the
            // intro comic or starts Generate. In ComicsEnd, the tutorial quits and other fights
            // finish. In any other state (reached from Generate's listener), the next state is
            // Ready when the fight skips the loadout and Loadout otherwise, including when
            // dataFight is null.
            if(fsm.GetCurrentState() == "ComicsStart")
			{
				if(dataFight != null && dataFight.comicsIntro > 0 && !hasPlayedVoltInComics)
				{
					PlayDataFightComics();
					hasPlayedVoltInComics = true;
					// This returns early and keeps the listener, so the next click on the intro
					// comic is handled again and leads to Generate.
					return;
				}
				else
				{
					fsm.SetState("Generate", false);
				}
			}
            else if(fsm.GetCurrentState() == "ComicsEnd")
            {
                if(currFightLevel == 0)
                {
                    fsm.SetState("Quit", false);
                }
                else
                    fsm.SetState("Finish", false);
            }
			else
			{
				if(dataFight != null && !dataFight.showLoadout)
					fsm.SetState("Ready", false);
				else
				{
					Util.Log("Going to loadout state");
					fsm.SetState("Loadout", false);
				}
			}

            // Remove this one
            GetNotifyMgr().RemoveListener(NotifyType.UIComicsClicked, OnUIComicsClicked);
		}

		public void OnKaijuWin(Notify n)
		{
			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

			// A stored 0 records the last fight as a loss. OnPlayerWin writes 1.
			GameMgr.GetUDM().SetInt("RobotPlayerWin", 0);

			fsm.SetState("Celebrate", false);
			isPlayerWin = false;

			string analName = goKaiju.name;
			if(!IsTutorial())
			{
				
				// The per-kaiju counter is keyed by the kaiju object's name, for example "KaijuA"
				// gives "KaijuAWins". It is only kept outside the tutorial.
				UserDataMgr.AddToPrefsInt(analName +"Wins", 1);
				
			}
			else
			{
				analName = "tutorial";
			}

			if(IsTutorial())
			{
				Analytics.EventDataBegin();
				Analytics.EventSetName("robot.tutorial.complete");
				Analytics.EventDataEnd();
			}


			int playerLevel = GameMgr.GetUDM().GetInt("PlayerLevel");
			
			Analytics.EventDataBegin();
			Analytics.EventSetName("robot." + analName + ".loss");
			Analytics.EventAddData("elapsedtime", timeElapsed.ToString());
			// This reports the kaiju's HP percentage at the moment of the player's loss.
			Analytics.EventAddData("hppercentage", GetKaijuCurrentHP().ToString());
			Analytics.EventAddData("playerlevel", playerLevel.ToString());
			Analytics.EventDataEnd();

			// Bump up fight mode LOSS stats
			if(!GameMgr.GetUDM().HasKey("RobotPlayerLoss"))
				GameMgr.GetUDM().SetInt("RobotPlayerLoss", 1);
			else
				UserDataMgr.AddToPrefsInt("RobotPlayerLoss", 1);

			if(!GameMgr.GetUDM().HasKey("RobotPlayerLosingStreak"))
				GameMgr.GetUDM().SetInt("RobotPlayerLosingStreak", 1);
			else
				UserDataMgr.AddToPrefsInt("RobotPlayerLosingStreak", 1);
		}

		public void OnUIReviveExpired(Notify n)
		{
			// Once the revive offer runs out, the loss is handled the same way as a win: the
			// summary is shown.
			EndGame();
		}

		public void OnUISummaryContinue(Notify n)
		{
			string analName = goKaiju.name;
			if(IsTutorial())
			{
				analName = "tutorial";
			}
			// Only losses send the map-loss event. Wins and losses both end in Quit.
			if(!isPlayerWin)
			{
				Analytics.EventDataBegin();
				Analytics.EventSetName("robot." + analName + ".map.loss");
				Analytics.EventAddData("elapsedtime", timeElapsed.ToString());
				Analytics.EventDataEnd();
			}

			fsm.SetState("Quit", false);
		}

		public void OnUIMysteryBoxClose(Notify n)
		{
			ShowStageSummary();
			GetNotifyMgr().RemoveListener(NotifyType.UIMysteryBoxClose, OnUIMysteryBoxClose);
		}

		void ShowStageSummary()
		{
			Hashtable h = new Hashtable();
			h.Add("iswin", isPlayerWin);
			// The "iswin" value comes from isPlayerWin as set by OnPlayerWin or OnKaijuWin.
			h.Add("gamestate", "robot"); // HACK: To allow Analytics to differentiate regular Run retries from Robot retries
			
			if(IsTutorial())
			{
				h.Add("kaijuname", "tutorial");
			}
			else if(GetDataFight() != null)
			{
				// GetKaijuName falls back to "Kaiju" when no fight data exists. If neither fight
				// data nor a kaiju object exists, no "kaijuname" key is added.
				h.Add("kaijuname", GetKaijuName());
			}
			else if(goKaiju != null)
				h.Add("kaijuname", GetKaijuName());

			GetUIMgr().ShowUI("UIStageSummary", h);
		}

		void EndGame()
		{
			// Removing these first means that no further win or loss event can restart Celebrate
			// once the result is final.
			GetNotifyMgr().RemoveListener(NotifyType.RobotKaijuWin, OnKaijuWin);
			GetNotifyMgr().RemoveListener(NotifyType.RobotPlayerWin, OnPlayerWin);

			GetUIMgr().HideUI("UIPause");
			GetUIMgr().HideUI("UIHUDRobot");
			GetUIMgr().HideUI("UIRevive");

			ResetFighterAnims();

			UserDataMgr udm = GameMgr.GetUDM();

			// The run's target distance is added to the buffered experience. For example, a stored
			// RunLevelTargetDistance of 250 raises BufferedExperience by 250.
			int BufferedExperience = udm.GetInt("RunLevelTargetDistance", 0);
			udm.AddInt("BufferedExperience", BufferedExperience, false);
			ShowStageSummary();
		}

		public void OnRobotPlayerRevive(Notify n)
		{
			// The fight resumes whether or not the payload holds a cost. Analytics are sent only
			// when "gems" is present and both Hitpoints components exist.
			fsm.SetState("Fighting", false);


			if(!n.data.ContainsKey("gems"))
				return;

			UserDataMgr udm = GetUserDataMgr();
			if(udm == null)
				return;

			Hitpoints hpKaiju = goKaiju.GetComponent<Hitpoints>();
			Hitpoints hpPlayer = goPlayer.GetComponent<Hitpoints>();

			if(hpKaiju == null || hpPlayer == null)
				return;

			int gems = (int) n.data["gems"];

			Analytics.EventDataBegin();
			Analytics.EventSetName("robot." + goKaiju.name + ".revive");
			Analytics.EventAddData("level", udm.GetPlayerLevel().ToString());
			// An "isad" key marks a revive without a gem cost, reported as "V" instead of the gem
			// count.
			if(n.data.ContainsKey("isad"))
				Analytics.EventAddData("gem_cost", "V");
			else
				Analytics.EventAddData("gem_cost", gems.ToString());
			Analytics.EventAddData("remaining_gems", udm.GetInt("TotalGems", 0).ToString());
			Analytics.EventAddData("robot_hp", hpPlayer.GetHPPercent().ToString());
			Analytics.EventAddData("kaiju_hp", hpKaiju.GetHPPercent().ToString());
			Analytics.EventDataEnd();
		}

		private void ShowTutorialUILevelRewards()
		{
			if(hasShownTutorialUILevelRewards)
				return;

			// Raises the player level before reading it, so the reward UI shows the new level.
			GetUserDataMgr().LevelUp();

			Hashtable h = new Hashtable();
			h["level"] = GetUserDataMgr().GetPlayerLevel();
			GetUIMgr().ShowUI("UILevelUpReward", h);

			hasShownTutorialUILevelRewards = true;
		}
		
		private void OnLevelUpRewardUIClose(Notify n)
		{
			if(!IsTutorial())
				return;

			CheckEnd();
		}

		private void CheckEnd()
		{
			if(dataFight != null)
			{
				int comicsId = -1;

				Hashtable h = new Hashtable();
				h.Add("WaitGenerate", false);

				// The first finished tutorial moves CurrentFightLevel from 0 to 1. Later values
				// are left unchanged here.
				int currFightLvl = GetUserDataMgr().GetInt("CurrentFightLevel", 0);
				if(currFightLvl == 0)
				{
					GetUserDataMgr().AddInt("CurrentFightLevel", 1, false);
				}
					
				// A comic id of 0 or less means the fight has no comic for that outcome, and the
				// method falls through to Finish.
				if(isPlayerWin && dataFight.comicsWin > 0)
				{
					comicsId = dataFight.comicsWin;
				}
				else if(!isPlayerWin && dataFight.comicsLose > 0)
				{
					comicsId = dataFight.comicsLose;
				}

				if(comicsId > 0)
				{
					h.Add("Comics", comicsId);
					GetUIMgr().ShowUI("UIComics", h);
					isPausable = false;
					// ComicsEnd sends the tutorial to Quit once its comic is clicked.
					fsm.SetState("ComicsEnd", true);
					return;
				}
			}

			fsm.SetState("Finish", false);
		}

		public void OnPlayerWin(Notify n)
		{
			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

			GameMgr.GetUDM().SetInt("RobotPlayerWin", 1);
			// The default of -1 makes a first win at level 0 count as new. For example, with 2
			// stored and currFightLevel 3, the stored value becomes 3 and the win counts as a
			// first finish.
			int robotFinishedLvl = GameMgr.GetUDM().GetInt("RobotFinishedLevel", -1);
			bool isFirstTimeFinished = false;
			// Is this the most advanced fight level we've completed?
			if(currFightLevel > robotFinishedLvl)
			{
				GameMgr.GetUDM().SetInt("RobotFinishedLevel", currFightLevel);
				isFirstTimeFinished = true;
			}

			fsm.SetState("Celebrate", false);

			// Reset losing streak
			GameMgr.GetUDM().SetInt("RobotPlayerLosingStreak", 0);

			isPlayerWin = true;

			// CurrentFightLevel only advances when its stored value equals this fight's level, so
			// replaying an older fight does not skip ahead. If the "run" game state cannot be
			// found, the method returns early and sends no analytics.
			if(dataFight != null)
			{
				GameStateMgr gameStateMgr = GameMgr.Instance.GetGameStateMgr();
				if(gameStateMgr == null)
					return;
				
				GSRun gsRun = gameStateMgr.GetGameState("run") as GSRun;
				if(gsRun == null)
					return;
				
				UserDataMgr udm = GameMgr.GetUDM();
				int currFightLvl = udm.GetInt("CurrentFightLevel", 0);
				if(currFightLvl == dataFight.fightLevel)
				{
					if(udm != null)
						udm.AddInt("CurrentFightLevel", 1, false);
				}
			}

			int playerLevel = GameMgr.GetUDM().GetInt("PlayerLevel");

			if(currFightLevel == 0)
			{
				Analytics.EventDataBegin();
				Analytics.EventSetName("robot.tutorial.win");
				Analytics.EventAddData("elapsedtime", timeElapsed.ToString());
				Analytics.EventAddData("hppercentage", GetRobotCurrentHP().ToString());
				Analytics.EventAddData("playerlevel", playerLevel.ToString());

				Analytics.EventDataEnd();
			}
			else
			{
				// Subtract all run-consumables from our total coins (the last entry)
				// Any coins after this will represent coins from the mobs
				int totalCoins = GameMgr.GetUDM().GetInt("CurrentCoins", 0);

				Analytics.EventDataBegin();
				Analytics.EventSetName(("robot." + goKaiju.name + ".win"));
				// Coins from the ground are the total minus the coins from the sky. For example,
				// 120 total with 45 from the sky reports 75.
				Analytics.EventAddData("coinsfromground", (totalCoins - GetTotalCoinsFromSky()).ToString());
				Analytics.EventAddData("coinsfromsky", GetTotalCoinsFromSky().ToString());
				Analytics.EventAddData("hppercentage", GetRobotCurrentHP().ToString());
				Analytics.EventAddData("enemieskilled", GetKills().ToString());
				Analytics.EventAddData("playerlevel", playerLevel.ToString());
				Analytics.EventAddData("distancetravelled", GameMgr.GetUDM().GetInt("RunLevelTargetDistance", 0).ToString());
				Analytics.EventAddData("totaltimeinlevel", GetRunTimeElapsed().ToString());
				Analytics.EventAddData("elapsedtime", timeElapsed.ToString());
				// The run's time plus the fight's: run time 30 and fight time 12.5 gives "42.5".
				Analytics.EventAddData("alltime", (GetRunTimeElapsed() + timeElapsed).ToString());
				Analytics.EventDataEnd();

				// The first-win event and the rating prompt happen only the first time a level
				// above the stored record is cleared.
				if(isFirstTimeFinished)
				{
					Analytics.EventDataBegin();
					Analytics.EventSetName(("robot." + goKaiju.name + ".firstwin"));
					Analytics.EventDataEnd();
					
					UserDataMgr.RateShowOnWM();				
				}
			}
		}

		/// <summary>
		/// Returns 0 when there is no run state or the count is not positive, so the analytics
		/// never carry negative coins.
		/// </summary>
		int GetTotalCoinsFromSky()
		{
			if(gsRun == null)
				gsRun = GetGameStateMgr().GetGameState("run") as GSRun;
			
			if(gsRun == null)
				return 0;
			
			int count = gsRun.GetCoinsFromSky();
			if(count <= 0)
				return 0;
			
			return count;
		}
		
		/// <summary>
		/// Same pattern as above: a missing run state or a non-positive time gives 0.
		/// </summary>
		float GetRunTimeElapsed()
		{
			if(gsRun == null)
				gsRun = GetGameStateMgr().GetGameState("run") as GSRun;
			
			if(gsRun == null)
				return 0;
			
			float count = gsRun.GetTimeInRun();
			if(count <= 0)
				return 0;

			return count;
		}
		
		/// <summary>
		/// Same pattern for kills: a missing run state or a non-positive count gives 0.
		/// </summary>
		int GetKills()
		{
			if(gsRun == null)
				gsRun = GetGameStateMgr().GetGameState("run") as GSRun;
			
			if(gsRun == null)
				return 0;
			
			int count = gsRun.GetLevelKills();
			if(count <= 0)
				return 0;

			return count;
		}

		public void OnBoostLoadoutDone(Notify n)
		{
			GetUIMgr().HideUI("UIRobotBoosts");
			// Without "infoset" in the payload, the state stays BoostLoadout and the boost UI is
			// already hidden.
			if(!n.data.ContainsKey("infoset"))
				return;

			RobotPlayer p = goPlayer.GetComponent<RobotPlayer>();
			// The boost list from the payload replaces any earlier one. Each boost is applied to
			// the player and logged as a coin purchase at its coin cost.
			robotPlayerBoosts = (List<DataRobotBoosts.Info>) n.data["infoset"];
			foreach(DataRobotBoosts.Info info in robotPlayerBoosts)
			{
				p.SetBoost(info.GetEffectName());

				// Analytics
				Analytics.EventDataBegin();
				Analytics.EventSetName("robot." + goKaiju.name + ".loadout." + info.GetEffectName());
				Analytics.EventDataEnd();
				string strRobotBoostAnalytics = "robot.boost." + info.GetEffectName();
				Analytics.Purchase(strRobotBoostAnalytics, "coin", info.GetCostCoins(), 1);
				
			}


			// In order for RobotPlayer to properly determine boost-related stat modifications,
			// first run SetBoost before doing InitPlayerStats.
			p.LoadBoosts();

			p.InitPlayerStats();
			
			// Approve the loadout
			fsm.SetState("Ready", false);
		}

		public void OnDismissSummary(Notify n)
		{
			// Removes its own listener before quitting, so a second summary click does not trigger
			// Quit again.
			GetNotifyMgr().RemoveListener(NotifyType.UIRobotSummaryClicked, OnDismissSummary);
            fsm.SetState("Quit", false);
		}

		public void OnPauseGame(Notify n)
		{
			// Pausing freezes all time-scaled updates, including the delay Counter, which is
			// driven by Time.deltaTime.
			Time.timeScale = 0.0f;
		}
		
		public void OnUnpauseGame(Notify n)
		{
			Time.timeScale = 1.0f;
		}

		public void OnUIPauseRetry(Notify n)
		{
			// Retry can come from the pause menu, where time was stopped. Restoring the scale
			// first lets StageRetry's delay advance.
			Time.timeScale = 1.0f;

			string analName = goKaiju.name;
			if(IsTutorial())
			{
				analName = "tutorial";
			}

			// Normal pause menu?
			if(n.sender.GetType() != typeof(UIStageSummary))
			{
				Analytics.EventDataBegin();
				Analytics.EventSetName("robot." + analName + ".retry.pause");
				Analytics.EventAddData("elapsedtime", timeElapsed.ToString());
				Analytics.EventDataEnd();
			}
			// Stage loss summary?
			else
			{
				Analytics.EventDataBegin();
				Analytics.EventSetName("robot." + analName + ".retry.loss");
				Analytics.EventAddData("retry.elapsedtime", timeElapsed.ToString());
				Analytics.EventDataEnd();
			}

			fsm.SetState("StageRetry", false);
		}

		public void OnUIPauseQuit(Notify n)
		{
			// The time scale is restored for the same reason as in retry, so that the Quit delay
			// can run.
			Time.timeScale = 1.0f;

			string analName = goKaiju.name;
			if(IsTutorial())
			{
				analName = "tutorial";
			}

			Analytics.EventDataBegin();
			Analytics.EventSetName("robot." + analName + ".map.pause");
			Analytics.EventAddData("elapsedtime", timeElapsed.ToString());
			Analytics.EventDataEnd();
			fsm.SetState("Quit", false);
		}

		public void OnAttackStart(Notify n)
		{
			canAttack = false;
			Util.Log("GSRobot::OnStartAttack CanAttack = false");
		}
		
		public void OnAttackDone(Notify n)
		{
			// Releases the attack lock, so the next RequestAttack can succeed.
			canAttack = true;
			Util.Log("GSRobot::OnAttackDone CanAttack = true");
		}

		public void OnRobotLoadoutDone(Notify n)
		{
			GetNotifyMgr().RemoveListener(NotifyType.RobotLoadoutDone, OnRobotLoadoutDone);
			// The normal loadout always leads to the boost loadout.
			fsm.SetState("BoostLoadout", false);
		}

		void ResetState()
		{
			foreach(ResetInfo ri in resetSet)
			{
				// Transforms destroyed since they were recorded are skipped.
				if(ri.t == null)
					continue;

				ri.t.position = ri.position;
			}

			timeElapsed = 0;

			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);
			// Every object under goBase gets an Init message. Objects without an Init method are
			// ignored because of DontRequireReceiver.
			goBase.BroadcastMessage("Init", null, SendMessageOptions.DontRequireReceiver);

			RobotFighter fighter = goPlayer.GetComponent<RobotFighter>();
			// Without a RobotFighter on the player, the boosts are not cleared and the revive
			// count is not set.
			if(fighter == null)
				return;

			fighter.ClearBoosts();
			robotPlayerBoosts.Clear();

			GameMgr.GetUDM().SetInt("ReviveCountThisRun", 1);
		}

		void AddToReset(GameObject go)
		{
			if(go == null)
				return;

			resetSet.Add(new ResetInfo(go.transform, go.transform.position));
		}

		public bool RequestAttack()
		{
			// The first caller takes the lock and gets true. Every later call returns false until
			// OnAttackDone frees it.
			if(canAttack)
			{
				Util.Log("Attack locked to someone");
				canAttack = false;
				return true;
			}

			return false;
		}

		public bool IsAttackInProgress()
		{
			return !canAttack;
		}

		protected void InitResetData()
		{
			// Positions are recorded only when the list is empty, so repeated calls before Exit
			// keep the first positions.
			if(resetSet.Count <= 0)
			{
				AddToReset(goPlayer);
				AddToReset(goKaiju);
			}
		}

		protected void InitFSM()
		{
			// Set initial state
			if(fsm.IsEmpty())
			{
                fsm.AddState("Generate", GenerateEnter, GenerateUpdate, GenerateExit, true);

                fsm.AddState("ComicsStart", ComicsStartEnter, ComicsStartUpdate, ComicsStartExit);
				fsm.AddState("ComicsEnd", ComicsEndEnter, ComicsEndUpdate, ComicsEndExit);
				fsm.AddState("BoostLoadout", BoostLoadoutEnter, BoostLoadoutUpdate, BoostLoadoutExit);
				fsm.AddState("Loadout", LoadoutEnter, LoadoutUpdate, LoadoutExit);
				fsm.AddState("Ready", ReadyEnter, ReadyUpdate, ReadyExit);
				fsm.AddState("Fighting", FightingEnter, FightingUpdate, FightingExit);
				fsm.AddState("Celebrate", CelebrateEnter, CelebrateUpdate, CelebrateExit);
				fsm.AddState("Revive", ReviveEnter, ReviveUpdate, ReviveExit);
				fsm.AddState("Finish", FinishEnter, FinishUpdate, FinishExit);
				fsm.AddState("Quit", QuitEnter, QuitUpdate, QuitExit);
				fsm.AddState("StageRetry", StageRetryEnter, StageRetryUpdate, StageRetryExit);
			}
		}

		protected void InitPlayer()
		{
			// The player is always looked for as "Player" under goBase. Enter needs goBase to have
			// been found first.
			goPlayer = Util.Find(goBase, "Player");
			if(goPlayer != null)
					goPlayer.SetActive(true);
		}

		protected void InitKaiju()
		{
			// Cleared first, so a fight with no data or no kaiju name leaves goKaiju null.
			goKaiju = null;

			if(dataFight == null)
				return;

			if(string.IsNullOrEmpty(dataFight.kaijuName))
				return;

			goKaiju = Util.Find(goBase, dataFight.kaijuName);
			if(goKaiju != null)
				goKaiju.SetActive(true);
		}

		protected void ApplyDataFight()
		{
			if(dataFight == null)
				return;

			if(goPlayer != null)
			{
				RobotFighter player = goPlayer.GetComponent<RobotFighter>();
				if(player != null)
				{
					player.InitWithDataRobotFight(dataFight);
				}
			}

			if(goKaiju != null)
			{
				RobotFighter kaiju = goKaiju.GetComponent<RobotFighter>();
				if(kaiju != null)
				{
					kaiju.InitWithDataRobotFight(dataFight);
				}
			}
		}

		protected void InitCurrentLevelData()
		{
			// With no stored value this reads -1. If no matching object is found, dataFight keeps
			// its previous value.
			currFightLevel = GameMgr.GetUDM().GetInt("RobotCurrentLevel", -1);
			GameObject fightInfoGO = GetFightDataObject(currFightLevel);
			if(fightInfoGO != null)
			{
				dataFight = fightInfoGO.GetComponent<DataRobotFight>();
			}
		}

		void ResetFighterAnims()
		{
			if(goPlayer != null)
			{
				RobotFighter fighter = goPlayer.GetComponent<RobotFighter>();
				if(fighter != null)
				{
					fighter.ResetAnimAndDisable();
				}
			}

			if(goKaiju != null)
			{
				RobotFighter fighter = goKaiju.GetComponent<RobotFighter>();
				if(fighter != null)
				{
					fighter.ResetAnimAndDisable();
				}
			}
		}

		public bool IsTutorial()
		{
			return (currFightLevel == 0);
		}

		public int GetDataFightCount()
		{
			// Counts numbered fight objects from 1 up to the first missing one, with at most 999
			// checks. For example, objects 01 to 05 present and 06 missing stop at i = 6 and
			// return 5. Index 0, the tutorial, is not counted.
			int i = 1;
			while(i < 1000)
			{
				GameObject fight = GetFightDataObject(i);
				if(fight == null)
					break;

				++i;
			}

			return i-1;
		}

		public static GameObject GetFightDataObject(int index)
		{
			// D2 pads the index to at least two digits: 7 gives "_DataFight07" and 123 gives
			// "_DataFight123". GameObject.Find only returns active objects.
			string goName = string.Format("{0}{1,0:D2}", DATA_FIGHT_PREFIX, index);
			return GameObject.Find(goName);
		}

		public float GetRobotCurrentHP()
		{
			// Returns the HP percentage, or -1 when the player has no Hitpoints component.
			Hitpoints hp = goPlayer.GetComponent<Hitpoints>();
			if(hp != null)
			return hp.GetHPPercent();
			return -1f;
		}

		public string GetKaijuName()
		{
			// The localized name from the fight info is used when present. Otherwise the fixed
			// fallback "Kaiju" is returned.
			if(dataFight != null && dataFight.info != null)
				return Util.GetLoc(dataFight.info.nameLocalized);

			return "Kaiju";
		}

		public string GetKaijuDesc()
		{
			if(dataFight != null && dataFight.info != null)
				return Util.GetLoc(dataFight.info.descLocalized) ;

			return "Your worst nightmare";
		}

		public string GetKaijuSprite()
		{
			// The fight's title-card sprite is used only when both the fight data and its info
			// exist. Otherwise a fixed portrait name is returned.
			if(dataFight != null && dataFight.info != null)
				return dataFight.kaijuTitleCard;

			return "UI_RobotPortrait_Triface";
		}

		public float GetKaijuCurrentHP()
		{
			// Returns -1 when the kaiju has no Hitpoints component, so callers can tell this apart
			// from a real percentage.
			Hitpoints hp = goKaiju.GetComponent<Hitpoints>();
			if(hp != null)
				return hp.GetHPPercent();
			return -1f;
		}

		public DataRobotFight GetDataFight()
		{
			return dataFight;
		}

		public GameObject GetGOKaiju()
		{
			return goKaiju;
		}

		public static DataRobotMode GetDataRobotMode()
		{
			GameObject go = GameObject.Find(DATA_ROBOT_MODE);
			if(go == null)
				return null;

			DataRobotMode robotMode = go.GetComponent<DataRobotMode>();
			return robotMode;
		}


		public static DataRobotFight[] GetFights()
		{
			GameObject parent = GameObject.Find(DATA_FIGHT_ROOT);
			if(parent == null)
				return null;

			// The true argument also collects fights on inactive children, unlike the name lookup
			// in GetFightDataObject.
			DataRobotFight[] fights = parent.GetComponentsInChildren<DataRobotFight>(true);
			return fights;
		}

		private void StopTutorial()
		{
			TutorialMgr tutorialMgr = GameMgr.Instance.GetTutorialMgr();
			if(tutorialMgr != null)
				tutorialMgr.Stop();

			// Calling this at all marks the robot tutorial as done, whether or not a tutorial was
			// running.
			GameMgr.GetUDM().SetInt("TutorialRobotDone", 1);
		}

		void PlayVoltInComics()
		{
			UIMgr uiMgr = GetUIMgr();
			if(uiMgr == null)
				return;

			Hashtable h = new Hashtable();
			// A fixed comic id shown at the start of every fight. WaitGenerate is false, as in
			// every comic request in this class.
			h.Add("Comics", 3);
			h.Add("WaitGenerate", false);
			uiMgr.ShowUI("UIComics", h);
		}

		void PlayDataFightComics()
		{
			// Shows nothing when the fight has no intro comic, which matches the check in
			// OnUIComicsClicked.
			if(dataFight != null && dataFight.comicsIntro > 0)
			{
				Hashtable h = new Hashtable();
				h.Add("Comics", dataFight.comicsIntro);
				h.Add("WaitGenerate", false);
				GetUIMgr().ShowUI("UIComics", h);
			}
		}
    }
}
