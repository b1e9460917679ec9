/*
 * Runs one runner game mode. Enter picks the level data object, decides between endless and
 * target-distance mode, activates the generators, runner controllers and matching theme under the
 * mode's base object, and subscribes to notifications. An internal FSM then moves Init to Generate
 * to PreRun to Run, with Quit and Transition as further exits. Notification handlers from the UI
 * and the runners trigger most transitions: tap to start, loadout done, retry, quit, revive and
 * run end. Per-run values live both in fields and in user data keys such as RunPlayerDistance,
 * RunLevelTargetDistance and CurrentRunnerGround/Sky. ResetState restores them, and the transforms
 * saved in resetSet, before each run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Swrve;
using Swrve.ResourceManager;

namespace LORVINEX
{
    public class GSRun : PlayableGameState
    {
        /// <summary>
        /// Name of the scene object whose child count GetRunDataCount returns.
        /// </summary>
        const string DATA_RUNS = "_DataRuns";
        /// <summary>
        /// Prefix for level data objects; GetRunDataObject appends the index padded to two digits,
        /// so index 3 looks up "_DataCity03".
        /// </summary>
        const string DATA_CITY_NAME 			= "_DataCity";
        /// <summary>
        /// Tutorial data started on Enter, in single player only.
        /// </summary>
        const string DATA_TUTORIAL = "_DataRunTutorial";

        /// <summary>
        /// Fallback when no CurrentRunnerGround is stored; also the name that identifies
        /// goFirstPlayer, matched without regard to case.
        /// </summary>
        const string DEFAULT_RUNNER_NAME = "RedStar";
        /// <summary>
        /// Fallback used when no CurrentRunnerSky is stored.
        /// </summary>
        const string DEFAULT_VEHICLE_NAME = "Jet";

        const float SHIELD_FROM_SKY_DURATION = 2.5f;

        /// <summary>
        /// States are registered once, by InitFSM on the first Enter; each state's callbacks are
        /// this class's matching Enter, Update and Exit methods.
        /// </summary>
        FSM fsm = new FSM();

        /// <summary>
        /// Transform and position pairs captured by InitResetObjects; ResetState writes the
        /// positions back and re-inits each object. Exit clears the list, so the next Enter
        /// captures it again.
        /// </summary>
        List<ResetInfo> resetSet = new List<ResetInfo>();

        /// <summary>
        /// InitFSM adds states only while this is true; Enter clears it, so later Enters only send
        /// the FSM back to Init.
        /// </summary>
        bool firstRun = true; // tell if gamerun state is run for the first time

        /// <summary>
        /// Reassigned by OnRunSentaiSelected and SetRunnerPlane, so it always names whichever
        /// runner object is currently in control.
        /// </summary>
        GameObject goPlayer; // player vehicle, relative to origin 0,0,0,
        /// <summary>
        /// Camera tracking target during sentai selection (PreRunEnter) and after ResetState.
        /// </summary>
        GameObject goFirstPlayer; // the runner named DEFAULT_RUNNER_NAME
        GameObject goCamera;

        GameObject goPreRunCamera; // pre run camera;

        /// <summary>
        /// Reset to true by ResetState and set false by PreRunExit. When false, PreRunEnter shows
        /// no loadout, and OnPreRunDone drops its tap listener.
        /// </summary>
        bool showLoadout = true;

        /// <summary>
        /// Static, so it is shared across instances; InitEnter clears it at the start of each run.
        /// </summary>
        public static bool hasWatchedAd = false;

        /// <summary>
        /// Generators found under the base on Enter. They are rebound to level data in
        /// GenerateEnter and restarted on every plane switch.
        /// </summary>
        List<GenerateSectionNew> genSet = new List<GenerateSectionNew>();
        /// <summary>
        /// Every RunnerController under the base, ground and sky alike; name lookups for plane
        /// switching search this list.
        /// </summary>
        List<RunnerController> playerSet = new List<RunnerController>();
        /// <summary>
        /// Only controllers whose exact type is RunnerGround; PreRunEnter and PreRunExit use it to
        /// show or hide selectable sentai.
        /// </summary>
        List<RunnerGround> groundPlayerSet = new List<RunnerGround>();
        /// <summary>
        /// Ground-to-sky pairs read from DataSentaiToVehicle. Enter appends to the list without
        /// clearing it, and GetSkyControllerForGround takes the first match, so earlier entries
        /// win.
        /// </summary>
        List<RunnerAssociation> controllerPairs = new List<RunnerAssociation>();

        /// <summary>
        /// SetRunnerPlane casts this to int to index its group array, so Ground is expected to map
        /// to 0 (GroupGround) and Sky to 1 (GroupSky).
        /// </summary>
        RunnerPlane currPlane;
        /// <summary>
        /// Location name from the level's DataProcHolder; it ends the analytics event names built
        /// in GenerateEnter.
        /// </summary>
        string locName = string.Empty;

        /// <summary>
        /// Two-second interval; RunUpdate pushes the high score each time the counter reports
        /// ready.
        /// </summary>
        Counter hsInterval = new Counter(2.0f);

        // Plane transition
        GameObject transGO;
        /// <summary>
        /// Camera under the RunTransition object held in transGO. Both are found lazily in
        /// ResetState and switched together by ToggleTransition.
        /// </summary>
        GameObject transitionCam;

        /// <summary>
        /// GenerateUpdate does not leave Generate while this is true; OnUIComicsClicked clears it.
        /// </summary>
        bool comicsActive = false; // true if comics is displaying

        /// <summary>
        /// Set in Enter: multiplayer is always endless, and single player is endless when the
        /// stored RunLevelTargetDistance is -1.
        /// </summary>
        bool isEndless = false;

        /// <summary>
        /// Index of the _DataCity object in use; read from RunCurrentLevel in single player, 0 in
        /// multiplayer and after QuitEnter.
        /// </summary>
        int dataIndex = 0;

        /// <summary>
        /// Name of the theme child to show; empty when the level data has no DataProcHolder.
        /// </summary>
        string themeName = string.Empty;

        /// <summary>
        /// Found by absolute path in ResetState. When the end transition starts, all of its direct
        /// children except RunTransition are disabled.
        /// </summary>
        GameObject goRun;
        /// <summary>
        /// Sentai and vehicle prefab pairs loaded in Enter; they feed controllerPairs.
        /// </summary>
        List<Pair> runnerPairs;
        /// <summary>
        /// Incremented per RunEnemyDied notification and zeroed by ResetState.
        /// </summary>
        int levelKills = 0; // kills on current run

        // Transition between both planes
        bool startTransitionCount = false;
        /// <summary>
        /// OnRunEndReached replaces the 1.5-second limit with a speed-based one; Update advances
        /// the timer only while startTransitionCount is set.
        /// </summary>
        Counter transitionTimer = new Counter(1.5f);

        /// <summary>
        /// Accumulated through AddCoinsFromSky and zeroed by ResetState.
        /// </summary>
        int coinsFromSky = 0; // collect coins from the sky plane
        int jumps = 0;
        int doubleJumps = 0;
        /// <summary>
        /// Grows by the scaled Time.deltaTime in every Update, whatever the FSM state, so it stops
        /// while timeScale is 0. Enter and ResetState zero it.
        /// </summary>
        float timeInRun = 0;

        /// <summary>
        /// Set by notification and cleared by ResetState. The distance flag triggers an analytics
        /// event when revive expires.
        /// </summary>
        bool newDistanceRecord = false;
        bool newCoinRecord = false;

        /// <summary>
        /// City from the level's DataProcHolder, or SilverCity in multiplayer; used in endless
        /// target names and leaderboard scores.
        /// </summary>
        WorldCity city;
        /// <summary>
        /// Cached level data object. GenerateEnter and OnRunPlayerRevive look it up again if it is
        /// still null.
        /// </summary>
        GameObject runDataObject;

        /// <summary>
        /// True after ResetState. The first PreRunEnter of a run shows the loadout or tutorial and
        /// rebuilds the sentai roster; later ones, such as after a revive, only show tap to start.
        /// </summary>
        bool firstPreRun = true;

        /// <summary>
        /// Set by RunDistanceReached and cleared by ResetState; DistanceReached reports it only
        /// outside endless mode.
        /// </summary>
        bool hasReachedDistance = false;

        /// <summary>
        /// Set true when the loadout is skipped for the run tutorial, or when UIHideFinished names
        /// UIRunLoadout; cleared when PreRunEnter shows, or reshows, the loadout path.
        /// </summary>
        bool hasDisabledRunLoadout = false;

        AsyncOperation asyncOp;

        /// <summary>
        /// While true, PreRunUpdate ignores Escape, so the loadout tutorial cannot be skipped.
        /// </summary>
        bool runLoadoutTutorialActive = false;

        /// <summary>
        /// Prepares the mode on every entry. It registers or resets the FSM states, subscribes
        /// listeners, applies skins, then resolves level data, endless mode, run target and the
        /// active runner. If the user data manager is missing, or the sentai-to-vehicle data cannot
        /// be loaded, it returns early, and InitResetObjects and the RunEnter notification are
        /// skipped.
        /// </summary>
        public override void Enter()
        {
            base.Enter();

            // Must run first: on the first entry it registers all states with Init as the start;
            // on later entries it forces Init, whose update calls ResetState.
            InitFSM();
            AddListeners();
            SetupSkins();

            // Set last player
            string runnerName = GameMgr.GetUDM().GetString("CurrentRunnerGround", DEFAULT_RUNNER_NAME);

            // Searched under the GameMgr object; a subclass can change the name through
            // GetBaseObjectName.
            goBase = Util.Find(GameMgr.Instance.gameObject, this.GetBaseObjectName());

            UserDataMgr udm = GetUserDataMgr();
            if (udm == null)
                return;
            // Single player starts the run tutorial and reads the saved level; multiplayer always
            // uses level 0.
            if (GameMgr.MultiPlayer == false)
            {
                if (GetTutorialMgr() != null)
                    GetTutorialMgr().StartTutorial (DATA_TUTORIAL);
                // get now what level to display.
                dataIndex = GameMgr.GetUDM ().GetInt ("RunCurrentLevel", 0);
            }
            else
            {
				dataIndex = 0;
            }

            themeName = string.Empty;

            // When the saved index has no matching object in the scene, level 0 is used instead.
            runDataObject = GetRunDataObject (dataIndex);
            if(runDataObject == null) {
                runDataObject = GetRunDataObject(0);
            }


            // If either the object or its DataProcHolder is missing, city keeps its earlier value
            // and themeName stays empty.
            if (runDataObject != null) {
                DataProcHolder dataHolder = runDataObject.GetComponent<DataProcHolder> ();
                if (dataHolder != null) {
                    city = dataHolder.city;
                    themeName = dataHolder.theme;
                    locName = dataHolder.GetLocName ();

                }
            }

            // Multiplayer forces endless mode on SilverCity with a target of -1, whatever the
            // stored data says.
            if (GameMgr.MultiPlayer == true) {
                Debug.Log ("In Nemesis, setting parameters...");
                GetUserDataMgr ().SetInt ("RunLevelTargetDistance", -1);

                isEndless = true;
                GetUserDataMgr ().SetBool ("RunIsEndlessMode", isEndless);

                city = WorldCity.SilverCity;
                themeName = "ThemeCity";
                GetUserDataMgr ().SetString ("CurrentKaijuTarget", "Endless" + city.ToString ());
            }
            else if (udm.GetInt("RunLevelTargetDistance", 0) != -1)
            {
                // A stored target other than -1 means a kaiju run, so SetRunDistance recomputes
                // the target from the current robot level.
                SetRunDistance();

				isEndless = false;
				udm.SetBool("RunIsEndlessMode", isEndless);
            }
			else
            {
                // Stored -1 selects endless mode, and it is overwritten with -2; on the next
                // Enter, -2 is not -1, so the target-distance branch runs unless something stores
                // -1 again.
                udm.SetInt("RunLevelTargetDistance", -2);

				isEndless = true;
                udm.SetBool("RunIsEndlessMode", isEndless);
                // For example, SilverCity gives the target name "Endless" followed by the city's
                // ToString value.
                udm.SetString("CurrentKaijuTarget", "Endless" + city.ToString());
            }

            // Without a base object only a warning is logged; the generator, runner and theme
            // setup below is skipped.
            if(goBase != null)
            {
                // enable base
                goBase.SetActive(true);
                // get camera
                if(Camera.main != null)
                    goCamera = Camera.main.gameObject;
                else
                    Debug.LogWarning("Camera cannot be found");

				// initialize generators
				genSet.Clear ();
				// get generators
				GenerateSectionNew[] objGenSet = goBase.GetComponentsInChildren<GenerateSectionNew>(true);
				// The true argument to GetComponentsInChildren includes inactive children, so
				// disabled generators are found and switched on here.
				foreach(GenerateSectionNew gen in objGenSet)
				{
                    if(gen == null)
                        continue;
                    if(gen.gameObject == null)
                        continue;
                    gen.gameObject.SetActive(true);
                    genSet.Add(gen);
				}

				// initialize runners
                DataSentaiToVehicle data = Resources.Load<DataSentaiToVehicle>("DataSentaiToVehicle");
                // Returning here skips the runner setup, InitResetObjects, the RunEnter
                // notification and the run play count update.
                if (data == null)
                {
                    Util.LogWarning("GSRun: Enter: could not load datasentaitovehicle");
                    return;
                }
                runnerPairs = data.pairs;
                if(runnerPairs == null)
                {
                    Util.LogWarning("GSRun: Enter: sentai to vehicle pair data not found. aborting");
                    return;
                }

                // set runner associations based on sentai->sky vehicle data
                if(controllerPairs == null)
                {
                    controllerPairs = new List<RunnerAssociation>();
                    if(controllerPairs == null)
                        return;
                }

                // A pair is kept only when the sentai has a RunnerGround and the vehicle has a
                // RunnerSky; partial or empty entries are skipped.
                foreach(Pair pair in runnerPairs)
                {
                    if(pair == null)
                        continue;
                    if(pair.sentai == null || pair.vehicle == null)
                        continue;

                    RunnerGround rg = pair.sentai.GetComponent<RunnerGround>();
                    RunnerSky rs = pair.vehicle.GetComponent<RunnerSky>();
                    if(rg == null || rs == null)
                        continue;

                    controllerPairs.Add(new RunnerAssociation(rg, rs));

                    Util.LogDebug("GSRun: Enter: Add association for " + rg.GetCharName() + " -> " + rs.GetCharName());
                }

                playerSet.Clear ();
				groundPlayerSet.Clear ();

				GameObject objDefaultRunner = null;

				// Includes inactive runners; each one is added to playerSet and switched on below.
				RunnerController[] characters = goBase.GetComponentsInChildren<RunnerController>(true);
				bool found = false;
                string playerName = null;

				foreach (RunnerController character in characters)
				{
                    if(character == null || character.gameObject == null)
                        continue;

                    bool isGround = false;
                    playerName = character.GetCharName();
					playerSet.Add (character);

					// The exact type is compared, so a subclass of RunnerGround would not be added
					// to groundPlayerSet.
					if(character.GetType() == typeof(RunnerGround)) {
						isGround = true;
						groundPlayerSet.Add ((RunnerGround)character);

					}

                    Util.Log("Found runner " + playerName + " isGround - " + isGround);

                    // The comparison uses the current culture and ignores case, so "redstar" also
                    // marks the first player.
                    if (String.Compare(playerName, DEFAULT_RUNNER_NAME, System.StringComparison.CurrentCultureIgnoreCase) == 0) {
                        goFirstPlayer = character.gameObject;
                        Util.LogWarning("RUN: first player = " + playerName);
                    }

                    // The first runner in hierarchy order becomes the fallback when no runner
                    // matches the stored name.
                    if (objDefaultRunner == null) {
                        objDefaultRunner = character.gameObject;
                        Util.LogWarning("RUN: default runner = " + playerName);
                    }

                    string fetchRunnerName = character.GetCharName();
                    // If several runners share the stored name, the last one found becomes
                    // goPlayer.
                    if (String.Compare(fetchRunnerName, runnerName, System.StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        goPlayer = character.gameObject;
					}

                    // All runners start active here; PreRunExit and SetRunnerPlane later hide the
                    // ones not in use.
                    character.gameObject.SetActive(true);
				}

                // Used when the stored name matches no runner, for example after the roster
                // changes.
                if (goPlayer == null && objDefaultRunner != null) {
                    Debug.Log ("Current runner cannot be found, defaulting to first one");
                    objDefaultRunner.SetActive (true);
                    goPlayer = objDefaultRunner;
                }

                //if theme correct, show the object
                GameObject[] goTheme = Util.FindObjectsWithSubString (goBase, GetThemePrefix ());
                // Among objects whose names contain the theme prefix, only the one whose name
                // compares equal to themeName stays active; the rest are hidden.
                foreach (GameObject themeGO in goTheme) {

                    if (themeGO == null)
                        continue;

                    if (Util.StringCompare (themeGO.name, themeName, false) == 0) {
                        themeGO.SetActive (true);
                    } else {
                        themeGO.SetActive (false);
                    }
                }
			}
            else
            {
                Debug.LogWarning(this.GetBaseObjectName() + " object cannot be found!!!");
            }

            // init vars to be reset
            InitResetObjects();

            // notify About to enter run game
            GetNotifyMgr().PostNotify(NotifyType.RunEnter, this);

            // Cleared only after the first full pass, so InitFSM registers states exactly once per
            // instance.
            firstRun = false;

            // Reports the time accumulated since timeInRun was last zeroed, then zeroes it on the
            // next line.
            if (GetUserDataMgr() != null)
                GetUserDataMgr ().UpdateRunPlayCount (timeInRun);

            timeInRun = 0.0f;

        }


        /// <summary>
        /// Applies the inventory's cosmetic choices. Selected minion outfits are equipped and
        /// unselected ones unequipped, and the trail is set from the item in use or to "Default"
        /// when there is none; sentai skins follow. Nothing happens if the inventory or skin
        /// manager is missing.
        /// </summary>
        void SetupSkins() {

            InventoryMgr invMgr = GameMgr.Instance.GetInventoryMgr();
            SkinMgr skinMgr = GameMgr.Instance.GetSkinMgr( );
            if (invMgr == null || skinMgr == null)
                return;

            ResourcesStore.Type typeNinjaOutfit = ResourcesStore.Type.IAP_MinionOutfit;
            ResourcesStore.Type typeTrail = ResourcesStore.Type.IAP_Trail;


            List<DataInventoryItem> list = invMgr.GetInventoryList();
            string outfitList = string.Empty;
            // The whole inventory is scanned, but only IAP_MinionOutfit items affect skins.
            foreach(DataInventoryItem item in list) {


                ResourcesStore.Info itemInfo = item.GetItemInfo();

                if (itemInfo.type == ResourcesStore.Type.IAP_MinionOutfit) {
                    if (item.isSelected) {
                        skinMgr.EquipMinionSkin ( itemInfo.referenceName );
                        // Used only for the debug log below; each name is followed by ", ".
                        outfitList = outfitList + itemInfo.referenceName + ", ";
                    }
                    else
                        skinMgr.UnequipMinionSkin (itemInfo.referenceName );
                }

            }

            //Trail configure.

            DataInventoryItem obj = invMgr.GetCurrentlyUsedItem(typeTrail);

            string nameToUse =null;
            // With no trail item in use, the literal name "Default" is given to the skin manager.
            if (obj == null) {
                Util.LogDebug ("Using default sentai trail");
                nameToUse = "Default";
            }
            else
                nameToUse = obj.GetItemInfo().referenceName;

            Util.LogDebug ("Using outfits: " + outfitList);
            Util.LogDebug ("Using trail: " + nameToUse);

            skinMgr.CurrentRunnerTrail = nameToUse;

            SetupSentaiSkins();
        }

        /// <summary>
        /// Copies the skin in use for each sentai slot into user data, under a key named after the
        /// slot, for example RedSkin. Slots without an item in use are skipped and keep their
        /// stored value.
        /// </summary>
        void SetupSentaiSkins() {
            InventoryMgr invMgr = GameMgr.Instance.GetInventoryMgr();
            SkinMgr skinMgr = GameMgr.Instance.GetSkinMgr();
            UserDataMgr udm = GetUserDataMgr();
            if (invMgr == null || skinMgr == null || udm == null)
                return;

            DataInventoryItem dataItem = null;

            // Casting each index 0..n-1 to SentaiSkinPref assumes the enum's values are contiguous
            // and start at 0.
            for (int i = 0; i < System.Enum.GetNames(typeof (SentaiSkinPref)).Length; i++)
            {
                SentaiSkinPref sentaiSkinPref = (SentaiSkinPref)i;
                dataItem = null;

                dataItem = invMgr.GetCurrentlyUsedSentaiSkin(sentaiSkinPref);

                if (dataItem == null) {
                    continue;
                }


                ResourcesStore.Info item = dataItem.GetItemInfo();

                string key = null;
                switch(sentaiSkinPref) {
                    case SentaiSkinPref.RedSkin:
                        key = "RedSkin";
                        break;
                    case SentaiSkinPref.BlueSkin:
                        key = "BlueSkin";
                        break;
                    case SentaiSkinPref.PinkSkin:
                        key = "PinkSkin";
                        break;
                    case SentaiSkinPref.GreenSkin:
                        key = "GreenSkin";
                        break;
                    case SentaiSkinPref.YellowSkin:
                        key = "YellowSkin";
                        break;
                }

                udm.SetString(key, item.referenceName);
            }
        }


        /// <summary>
        /// Runs once per frame: clear the per-frame spawn flag, run the base and FSM updates, add
        /// run time, then advance the end-of-run transition countdown if it has started.
        /// </summary>
        public override void Update()
        {
            // Cleared before any update code can spawn, so the flag only ever reflects spawns made
            // in the current frame.
            SpawnPrefab.spawnedThisFrame = false;

            base.Update();

            fsm.Update();

            timeInRun += Time.deltaTime;

            // The countdown runs only after OnRunEndReached has started it.
            if(!startTransitionCount)
                return;


            transitionTimer.Update(Time.deltaTime);
            // When the countdown fires, ToggleTransition switches the FSM to Transition. Resetting
            // the timer and clearing the flag makes this happen once per run end.
            if (transitionTimer.IsReady ()) {

               

                ToggleTransition (true);
                transitionTimer.Reset ();
                startTransitionCount = false;

            }

        }


        /// <summary>
        /// Tears the mode down: hides the run UI, unsubscribes the handlers AddListeners added,
        /// drops the cached lists, destroys the base object and all pools, saves user data and
        /// posts RunExit before the base class exit.
        /// </summary>
        public override void Exit()
        {

            GetUIMgr().HideUI("UIPause");
            GetUIMgr().HideUI("UIHUD");
            GetUIMgr().HideUI("UIRevive");

            // remove all listeners
            RemoveListeners();

            resetSet.Clear();
            genSet.Clear();
            playerSet.Clear();

            // destroy mode
            Destroy(goBase);

            // Pooled objects are destroyed along with the base, so the next Enter starts without
            // leftover spawned sections.
            GOPoolMgr poolMgr = GameMgr.Instance.GetPoolMgr();
            if (poolMgr != null)
            {
                poolMgr.DestroyAllPools();
            }

            // Saved before RunExit is posted, so listeners of that notification see the persisted
            // values.
            GameMgr.GetUDM().Save();

            GetNotifyMgr().PostNotify(NotifyType.RunExit, this);

            base.Exit();
        }

        public override GameObject GetPlayerGO()
        {
            return goPlayer;
        }


        /// <summary>
        /// Only the "Run" state counts as playing. SetRunnerPlane uses this to decide whether to
        /// restart the runner and how to move the camera.
        /// </summary>
        public override bool IsPlaying()
        {
            return (fsm.GetCurrentState() == "Run");
        }

        #region IMPLEMENTATION
        /// <summary>
        /// Clears the ad flag for the new run; in single-player endless mode it also initialises
        /// the high score manager.
        /// </summary>
        public void InitEnter()
        {
            hasWatchedAd = false;

            if (this.IsEndless () && !GameMgr.MultiPlayer) {
                HighScoreMgr hsm = GameMgr.Instance.GetHighScoreMgr ();
                if (hsm == null)
                    return;

                hsm.Init ();
                Util.LogWarning("GSRun: InitEnter!");
            }
        }
        /// <summary>
        /// Init lasts one update: ResetState restores the run, then the FSM moves to Generate and
        /// RunInitState is posted.
        /// </summary>
        public void InitUpdate()
        {
            this.ResetState();
            fsm.SetState("Generate");
            if(GetNotifyMgr() != null)
            {
                GetNotifyMgr().PostNotify(NotifyType.RunInitState, this);
            }
        }
        public void InitExit()
        {

        }



        /// <summary>
        /// Prepares the level: it resets coins for the state, hides the player while generators
        /// load, binds the level data to every generator, forces the ground plane, and logs a start
        /// event once the run tutorial is done.
        /// </summary>
        public void GenerateEnter()
        {
            GetUserDataMgr().ResetCoinsForGameState();

            // disable player while loading generators
            if(goPlayer != null)
            {
                goPlayer.SetActive(false);
            }

            // The data object is looked up again here in case Enter could not resolve it.
            if (runDataObject == null)
            {
				dataIndex = GameMgr.GetUDM().GetInt("RunCurrentLevel", 0);
				runDataObject = GetRunDataObject (dataIndex);
			}

			if (runDataObject == null)
				return;

            foreach(GenerateSectionNew gen in genSet)
            {
                if(gen == null)
                    continue;
                if(gen.gameObject == null)
                    continue;
                gen.SetDataObject(runDataObject);
            }

            // force is true so that groups, runner and generators are set up even when currPlane
            // is already Ground.
            SetRunnerPlane(RunnerPlane.Ground, true);

            // The event name defaults to "run.start." plus the location. When the player has a
            // RunnerController it becomes "run.<character and level>.start.<location>".
            if (GameMgr.GetUDM().GetInt("TutorialRunDone", 0) != 0) {
                string evtName = "run.start." + locName;
                if (goPlayer != null) {
                    RunnerController rControl = goPlayer.GetComponent<RunnerController>();
                    if (rControl != null) {

						evtName = string.Format ("run.{0}.start.{1}", GetUserDataMgr ().GetCurrCharAndLevel (), locName);
                    }
                }

                Analytics.EventDataBegin ();
                Analytics.EventSetName (evtName);
                Analytics.EventDataEnd ();

            }
        }

        /// <summary>
        /// Waits until no comics are shown and the world map UI is closed. Then it moves to PreRun,
        /// shows the player and hides the loading screen. Multiplayer also destroys the loading and
        /// blocker objects, reloads user data and moves straight on to Run.
        /// </summary>
        public void GenerateUpdate()
        {
            if (!comicsActive && !GetUIMgr().IsUIActive("UIWorldMap"))
            {
                fsm.SetState("PreRun");
                if (goPlayer != null)
                {
                    goPlayer.SetActive(true);
                }

                GetUIMgr().HideUI(GameMgr.Instance.GetDataConstants().runLoadingScreenName);

                if (GameMgr.MultiPlayer == true) {
                    Destroy(GameObject.Find("UILoading"));
                    Destroy(GameObject.Find("UIBlocker"));
                    if (GetUserDataMgr () != null) {
                        GetUserDataMgr ().Load ();
                        GetUserDataMgr ().Init ();
                    }
                    // Multiplayer overrides the PreRun just set, so there is no loadout or tap to
                    // start.
                    fsm.SetState ("Run");
                }

            }
        }

        public void GenerateExit()
        {

        }

        /// <summary>
        /// Handles four cases. Multiplayer turns civilians off. The first PreRun before the run
        /// tutorial shows the tutorial start UI instead of the loadout. Other first PreRuns show
        /// the loadout and its tutorial. A later PreRun, after a revive, only shows tap to start
        /// and returns early. The first three cases then rebuild the sentai roster, point the
        /// camera at the first player and announce the loaded and selected sentai.
        /// </summary>
        public void PreRunEnter()
        {
            runLoadoutTutorialActive = false;
            if (GameMgr.MultiPlayer == true) {
                if (GetUserDataMgr() != null)
                    GetUserDataMgr ().SetBool ("CiviliansEnabled", false);
            } 
            else if (GameMgr.GetUDM().GetInt("TutorialRunDone", 0) == 0 && firstPreRun == true) {
                Util.Log ("Run tutorial not done, Hiding Run Loadout");
                showLoadout = false;
                hasDisabledRunLoadout = true;
                GetNotifyMgr ().AddListener (NotifyType.UITapToStart, OnPreRunDone);

                Analytics.EventDataBegin ();
                Analytics.EventSetName ("tutorial.run.start");
                Analytics.EventDataEnd ();

                GetUIMgr().ShowUI("UIHUD");

                GetUIMgr().ShowUI("UIFTUERunStart");

            } else if(firstPreRun == true) {

                // When showLoadout is false, nothing here will call OnPreRunDone; the Escape key
                // in PreRunUpdate still can.
                if (showLoadout) {
                    GetUIMgr ().ShowUI ("UIRunLoadout");

                    GetNotifyMgr ().AddListener (NotifyType.RunLoadoutDone, OnRunLoadoutDone);

                    GetTutorialMgr ().StartTutorial ("_DataRunLoadoutTutorial");
                    // Marks the loadout tutorial as running only while RunLoadoutTutorialDone is
                    // still 0.
                    if (GetUserDataMgr ().GetInt ("RunLoadoutTutorialDone", 0) == 0)
                        runLoadoutTutorialActive = true;
                }
                if (GetPlayerGO () != null) {
                    RunnerGround rg = GetPlayerGO ().GetComponent<RunnerGround> ();
                    if (rg != null) {
                        rg.InitStartPos ();
                    }
                }

                hasDisabledRunLoadout = false;
            }
            else {
                hasDisabledRunLoadout = false;
                runLoadoutTutorialActive = false;

                GetNotifyMgr ().AddListener (NotifyType.UITapToStart, OnPreRunDone);

                GetUIMgr().ShowUI("UITapToStart");
                GetUIMgr ().ShowUI ("UIHUD");
                // Time.timeScale is 0 after OnPauseGame; posting UnpauseGame sets it back to 1
                // through OnUnpauseGame.
                if (Time.timeScale < 0.99f) {  // don't display it while we uncapped fps and paused.
                    GetNotifyMgr().PostNotify(NotifyType.UnpauseGame, this);
                    GetUIMgr().HideUI("UIPause");
                }
                // A later PreRun leaves the roster and camera as they were.
                return;
            }

            firstPreRun = false;

            InventoryMgr invMgr = GameMgr.Instance.GetInventoryMgr();
            if (invMgr == null)
                return;

            List<DataInventoryItem> itemList = invMgr.GetInventoryList( ResourcesStore.Type.IAP_Char );
            if (itemList == null)
                return;

            // disable original ground player set
            if(goPlayer != null)
            {
                // The current player is hidden first; if its character is owned, the loop below
                // shows it again.
                goPlayer.SetActive(false);
            }


            // enable appropriate ground player from original set

            // enable newly selected ground player
            if(groundPlayerSet == null)
            {
                Util.LogWarning("GSRun: PreRunEnter: groundPlayerSet is null! aborting");
                return;
            }
            // A ground runner is shown when an owned IAP_Char item's runner prefab name, with
            // "Runner" removed, matches its name regardless of case. For example, prefab
            // "RunnerRedStar" matches "RedStar". Runners without an item stay hidden.
            foreach(RunnerGround rg in groundPlayerSet)
            {
                foreach(DataInventoryItem i in itemList)
                {
                    ResourcesStore.Info info = i.GetItemInfo();
                    string fullName = info.runnerPrefab.name.Replace("Runner", string.Empty);

                    if(string.Compare(fullName, rg.GetCharName(), System.StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        rg.gameObject.SetActive(true);
                        Util.LogDebug("GSRun: PreRunEnter: Sentai " + fullName + " is available!");
                        break;
                    }
                }
            }

            // track to original player
            // single instance here
            CameraTracking ct = goCamera.GetComponent<CameraTracking>();
            if(ct == null)
            {
                return;
            }
            // During selection the camera follows the first player, not the stored choice;
            // PreRunExit switches it to the chosen player.
            ct.Init(goFirstPlayer);


            // notify sentai select to reinit controlers
            NotifyMgr nm = GetNotifyMgr();
            if(nm == null)
            {
                return;
            }
            // The sentai stand in the scene now: the loadout places its pointers over them.
            nm.PostNotify(NotifyType.RunSentaiLoaded, this);
            // goPlayer is passed as the sender, and OnRunSentaiSelected reads it from there to
            // store the ground and sky runner names.
            nm.PostNotify(NotifyType.RunSentaiSelected, goPlayer);




        }

        /// <summary>
        /// Escape stands in for tap to start unless the loadout tutorial is running. Any pause
        /// during PreRun (timeScale below 0.1) is undone each frame.
        /// </summary>
        public void PreRunUpdate()
        {
			if (!runLoadoutTutorialActive && Input.GetKeyDown(KeyCode.Escape))
			{
                OnPreRunDone(null);
            }

            if (Time.timeScale < 0.1f) {
                GetNotifyMgr().PostNotify(NotifyType.UnpauseGame, this);
                GetUIMgr().HideUI("UIPause");
            }
        }

        /// <summary>
        /// Locks in the selection: the camera tracks goPlayer, every other ground runner is hidden,
        /// the loadout is marked done and both start UIs are closed. Names are compared with ==, so
        /// this match is case-sensitive, unlike the matches in Enter.
        /// </summary>
        public void PreRunExit()
        {
            if(groundPlayerSet == null)
            {
                Util.LogWarning("GSRun: PreRunExit: groundPlayerSet is null! aborting");
                return;
            }
            if(goPlayer == null)
            {
                return;
            }
            RunnerController playerController = goPlayer.GetComponent<RunnerController>();
            CameraTracking ct = goCamera.GetComponent<CameraTracking>();
            foreach(RunnerGround rg in groundPlayerSet)
            {
                if(rg.GetCharName () == playerController.GetCharName())
                {
                    // Track to player
                    ct.Init(goPlayer);
                }
                else
                {
                    // leave the other runners!
                    rg.gameObject.SetActive(false);
                }
            }


            showLoadout = false;
            GetUIMgr().HideUI("UIRunLoadout");
            GetUIMgr().HideUI("UITapToStart");
        }

        /// <summary>
        /// Announces the run start with a table of the player's object name and, when present, its
        /// controller and plane. RunPlayerDistance is zeroed before the notification is posted.
        /// </summary>
        public void RunEnter()
        {
            Hashtable data = new Hashtable();
            if (goPlayer != null && data != null)
            {
                data.Add("name", goPlayer.name);
                RunnerController rc = goPlayer.GetComponent<RunnerController>();
                if(rc != null)
                {
                    Util.Log("Add RunnerController");
                    data.Add("controller", rc);
                    data.Add("runnerplane", rc.GetRunnerPlane());

                }
            }

            // manually init distance to 0
            GetUserDataMgr().SetInt("RunPlayerDistance", 0);

            GetNotifyMgr().PostNotify(NotifyType.RunPlayerStartRun , this, data);
        }

        /// <summary>
        /// V, R and Q switch to sky, switch to ground and post a retry (with reviveexpired false)
        /// respectively. Every two seconds the high score is pushed, with the endless flag choosing
        /// which score.
        /// </summary>
        public void RunUpdate()
        {
            if (Input.GetKeyDown (KeyCode.V)) {
                SetRunnerPlane (RunnerPlane.Sky);
            } else if (Input.GetKeyDown (KeyCode.R)) {
                SetRunnerPlane (RunnerPlane.Ground);
            } else if (Input.GetKeyDown (KeyCode.Q)) {

                Hashtable data = new Hashtable ();
				data.Add ("reviveexpired", false);
                GetNotifyMgr ().PostNotify (NotifyType.UIPauseRetry, this, data);
            }

            hsInterval.Update(Time.deltaTime);
            if(hsInterval.IsReady())
            {
                if(GetUserDataMgr() == null)
                    return;
                if(IsEndless())
                {
                    GetUserDataMgr().UpdateHighScore(true);
                }
                else {
					GetUserDataMgr().UpdateHighScore(false);
                    
                }
				
            }

        }

        /// <summary>
        /// Pushes the high score one last time when leaving Run, using the same endless choice as
        /// RunUpdate.
        /// </summary>
        public void RunExit()
        {
            if(GetUserDataMgr() == null)
                return;
            if (IsEndless())
            {
                GetUserDataMgr().UpdateHighScore(true);
            }
            else
            {
				GetUserDataMgr().UpdateHighScore(false);
                
            }

        }

        /// <summary>
        /// Paused, Revive and Finish have empty callbacks; pausing is done through Time.timeScale
        /// in OnPauseGame and OnUnpauseGame.
        /// </summary>
        public void PausedEnter()
        {


        }

        public void PausedUpdate()
        {
        }

        public void PausedExit()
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

        public void FinishEnter()
        {
        }

        public void FinishUpdate()
        {
        }

        public void FinishExit()
        {
        }

        /// <summary>
        /// Ends the run. In endless mode it stores the distance as a high score, resets run state,
        /// returns to level 0, disables the base object and hides the run UI. QuitUpdate then
        /// leaves the game state.
        /// </summary>
        public void QuitEnter()
        {
            // update score
            if(IsEndless())
            {
                UpdateHighScoreFromCurrentDistance();
            }

            this.ResetState();

            dataIndex = 0;

            // disable base
            goBase.SetActive(false);

            GetUIMgr().HideUI("UIPause");
            GetUIMgr().HideUI("UIHUD");
            GetUIMgr().HideUI("UIRevive");
        }

        public void QuitUpdate()
        {
            // Switching the game state to mainmenu leads to Exit, which destroys the base and
            // unsubscribes listeners.
            GetGameStateMgr().SetState("mainmenu");
        }

        public void QuitExit()
        {
        }


        //GameRun : Transition
        public void TransitionEnter()
        {

            // The listener added here is removed in TransitionExit. OnTransitionDone switches the
            // game state to prerobot.
            GetNotifyMgr().AddListener( NotifyType.RunRobotTransitionDone, OnTransitionDone );

            // playsfx
            transGO.GetComponent<RunTransition>().PlaySFX();


        }

        public void TransitionUpdate()
        {
        }

        public void TransitionExit()
        {
            GetNotifyMgr().RemoveListener(NotifyType.RunRobotTransitionDone, OnTransitionDone);
        }
        #endregion

        /// <summary>
        /// Returns to PreRun, unsubscribes itself and clears comicsActive, so the handler acts only
        /// once per subscription.
        /// </summary>
        public void  OnUIComicsClicked(Notify n)
        {
            // free play if there is comics
            fsm.SetState("PreRun");


            GetNotifyMgr().RemoveListener(NotifyType.UIComicsClicked, OnUIComicsClicked);
            comicsActive = false;
        }

		/// <summary>
		/// Applies the boosts chosen in the loadout, then finishes PreRun through OnPreRunDone. If
		/// the notification lacks data or the "infoset" key, it returns before unsubscribing, so
		/// the listener stays registered.
		/// </summary>
		public void OnRunLoadoutDone(Notify n)
		{
			if (n == null || n.data == null)
				return;

			if (!n.data.ContainsKey ("infoset"))
				return;

            Util.Log("OnRunLoadoutDone");
			// n is in the data
			List<DataRunBoosts.Info> infoSet = (List<DataRunBoosts.Info>) n.data["infoset"];

            // too lazy to figure out how to do the condition in foreach loop
            if(infoSet != null)
            {
                foreach(DataRunBoosts.Info info in infoSet)
                {
                    if(info == null)
                        continue;

                    foreach(RunnerController rc in playerSet)
                    {
                        if(rc == null)
                            continue;
                        // RunnerPlane.Count works as a wildcard here: such a boost goes to every
                        // runner, ground and sky.
                        if(rc.GetRunnerPlane() == info.plane || info.plane == RunnerPlane.Count) {
                            rc.AddBoost( info );
                        }
                    }

                }
            }

			GetNotifyMgr().RemoveListener(NotifyType.RunLoadoutDone, OnRunLoadoutDone);

			// call done 
			OnPreRunDone(null);
		}

		/// <summary>
		/// The single route from PreRun to Run, reached by tap, loadout completion or Escape. The
		/// state check makes repeated calls do nothing once Run has begun. Civilians are turned
		/// off, and the HUD is shown in single player.
		/// </summary>
		public void OnPreRunDone(Notify n)
		{
			if (fsm.GetCurrentState() != "PreRun")
				return;

			GetUIMgr().HideUI ("UIFTUERunStart");
			fsm.SetState ("Run");

			if (!showLoadout) {
				GetNotifyMgr().RemoveListener( NotifyType.UITapToStart, OnPreRunDone );
			}

			//need to make sure civilians are not enable when a run starts
			if (GetUserDataMgr () != null)
				GetUserDataMgr ().SetBool ("CiviliansEnabled", false);

            if(!GameMgr.MultiPlayer)
            {
                GetUIMgr().ShowUI("UIHUD");
            }
		}

        public void OnPauseGame(Notify n)
        {
            Time.timeScale = 0;
        }

        public void OnUnpauseGame(Notify n)
        {
            Time.timeScale = 1.0f;
        }

        /// <summary>
        /// Restarts the run inside this game state. It hides the revive and pause UI, records the
        /// play time, stores the endless high score, restores timeScale and returns to Init, whose
        /// update calls ResetState and then Generate.
        /// </summary>
        public void OnUIPauseRetry(Notify n)
        {
            GetUIMgr().HideUI("UIRevive");
            GetUIMgr().HideUI("UIPause");

            if (GetUserDataMgr () != null)
                GetUserDataMgr ().UpdateRunPlayCount (timeInRun);


            if(IsEndless())
            {
                UpdateHighScoreFromCurrentDistance();
            }

            Time.timeScale = 1.0f;
            fsm.SetState("Init");
        }

        /// <summary>
        /// timeScale is restored before Quit so QuitUpdate and the next game state do not run
        /// paused.
        /// </summary>
        public void OnUIPauseQuit(Notify n)
        {
            Time.timeScale = 1.0f;

            fsm.SetState("Quit");

            // The tutorial that the run started ends with it.
            if (GetTutorialMgr () != null)
                GetTutorialMgr ().Stop ();
        }

        /// <summary>
        /// Counts the death in prefs and analytics, starts the revive tutorial while
        /// RunReviveTutorialDone is 0, then shows the revive UI.
        /// </summary>
        public void OnRunPlayerDead(Notify n)
        {
            UserDataMgr.AddToPrefsInt("RunDeathCount", 1);
            Analytics.AddUserProperty ("RunDeathCount", GameMgr.GetUDM().GetInt("RunDeathCount", 0).ToString());
            Analytics.UpdateUserProperties ();

            //show tutorial if we need to
            bool showRunReviveTutorial = (GetUserDataMgr().GetInt("RunReviveTutorialDone", 0) == 0);

            if (showRunReviveTutorial)
                GetTutorialMgr().StartTutorial ("_DataRunReviveTutorial");


            //then bring up revive
            GetUIMgr().ShowUI("UIRevive");
        }

        /// <summary>
        /// Losing the vehicle drops the player back to the ground plane instead of ending the run.
        /// </summary>
        public void OnVehiclePlayerDead(Notify n)
        {
            SetRunnerPlane(RunnerPlane.Ground);
        }


        /// <summary>
        /// Counts the revive, returns to PreRun (now only tap to start, since firstPreRun is false)
        /// and, when "gems" is present, sends a revive analytics event. If the data has an "isad"
        /// key, gem_cost is the literal "V"; otherwise it is the gems spent.
        /// </summary>
        public void OnRunPlayerRevive(Notify n)
        {
            UserDataMgr.AddToPrefsInt ("TotalRevives", 1);
            Analytics.AddUserProperty ("TotalRevives", GameMgr.GetUDM().GetInt("TotalRevives", 0).ToString());
            Analytics.UpdateUserProperties ();

            fsm.SetState("PreRun");

            if (!n.data.ContainsKey ("gems"))
                return;

            // The value must be a boxed int, since the unboxing cast accepts no other type.
            int spentGems = (int)n.data ["gems"];

            if (GetUserDataMgr () == null)
                return;

            int playerLvl = GetUserDataMgr ().GetPlayerLevel ();
            int gemsLeft = GetUserDataMgr().GetInt("TotalGems", 0);
            int distance = GetUserDataMgr ().GetInt ("RunPlayerDistance", 0);

            if (runDataObject == null) {
                dataIndex = GameMgr.GetUDM().GetInt("RunCurrentLevel", 0);
                runDataObject = GetRunDataObject (dataIndex);
            }

            if (runDataObject== null) return;

            DataProcHolder data = runDataObject.GetComponent<DataProcHolder> ();

            Analytics.EventDataBegin();

            Analytics.EventSetName ("run." + GetUserDataMgr().GetCurrCharAndLevel() + ".revive");
            Analytics.EventAddData("playerlevel", playerLvl.ToString());

            if(n.data.ContainsKey("isad"))
                Analytics.EventAddData("gem_cost", "V");
            else
                Analytics.EventAddData("gem_cost", spentGems.ToString());


            Analytics.EventAddData("gems_left", gemsLeft.ToString());
            Analytics.EventAddData("distance", distance.ToString());
            Analytics.EventAddData("time_elapsed", timeInRun.ToString());
            Analytics.EventDataEnd();
        }

        //close gift box
        public void OnUIMysteryBoxClose(Notify n)
        {
            // Closing the mystery box leads to the same loss summary that OnUIReviveExpired shows
            // when no box was collected.
            Hashtable data = new Hashtable();
            data.Add("iswin", false);
            data.Add("gamestate", "run");
            data.Add("isendlessmode", isEndless);
            GetUIMgr().ShowUI(GetUISummaryName(), data);

        }

        // user run out of revive
        public void OnUIReviveExpired(Notify n)
        {
            // Show summary
            Hashtable data = new Hashtable();
            // Ends the run after revives run out. Total distance is updated, the endless distance
            // goes to the leaderboard, and the distance times XPperMeterRun (default "1") is added
            // to BufferedExperience. For example, 850 metres with a config of 2 adds 1700. Without
            // a user data manager it returns before any UI is shown.
            data.Add("iswin", false);
            data.Add("gamestate", "run");
            data.Add("isendlessmode", isEndless);

            UserDataMgr udm = GetUserDataMgr();
            if(udm == null)
                return;



            udm.UpdateTotalDistanceRun();
            int distance = udm.GetInt("RunPlayerDistance", 0);
            if(isEndless)
                GPHelper.UpdateScore(city, distance);
            
            int xpPerMeter = int.Parse(LiveOpsUtil.Instance.GetSwrveGameConfigAttribute("XPperMeterRun", "1"));

            distance *= xpPerMeter;
			udm.AddInt("BufferedExperience", distance);

            GetUIMgr().HideUI("UIRevive");

			// A mystery box collected this run is shown before the summary; OnUIMysteryBoxClose
			// then opens the summary.
			if (GameMgr.GetUDM ().GetBool ("RunGotMysteryBox", false))
				GetUIMgr ().ShowUI (GetUIMysteryBoxName(), data);
			else
				GetUIMgr ().ShowUI (GetUISummaryName(), data);


            if(newDistanceRecord)
            {
                Analytics.EventDataBegin();
                Analytics.EventSetName("run.newhigh.distance");
                Analytics.EventDataEnd();
            }

        }

        public void OnUISummaryContinue(Notify n)
        {
            fsm.SetState("Quit");
        }


        /// <summary>
        /// Flips between Ground and Sky; any other plane value is ignored.
        /// </summary>
        public void OnTogglePlane(Notify n)
        {
            if(currPlane == RunnerPlane.Ground)
            {
                SetRunnerPlane(RunnerPlane.Sky);
            }
            else if(currPlane == RunnerPlane.Sky)
            {
                SetRunnerPlane(RunnerPlane.Ground);
            }
        }

        void OnNewDistanceRecord(Notify n)
        {
            newDistanceRecord = true;
        }

        void OnNewCoinRecord(Notify n)
        {
            newCoinRecord = true;
        }

        /// <summary>
        /// Picking up either mystery box item sets RunGotMysteryBox and logs
        /// "run.&lt;runner&gt;.&lt;level&gt;.mysterybox.collected". Other items, or notifications
        /// without a name, are ignored.
        /// </summary>
        void OnCollectItem(Notify n)
        {
            if(n == null)
                return;
            if(n.data == null)
                return;
            if (!n.data.ContainsKey ("name"))
                return;

            string goName = (string)n.data ["name"];

            if (Util.StringCompare(goName, "ItemMysteryBox", false) == 0 || Util.StringCompare(goName, "ItemVMMysteryBox", false) == 0) {
                UserDataMgr udm = GameMgr.GetUDM();
                if(udm != null) {
                    udm.SetBool("RunGotMysteryBox", true);

                    string runner = udm.GetString("CurrentRunnerGround", DEFAULT_RUNNER_NAME);
                    Analytics.EventDataBegin();
                    Analytics.EventSetName("run." + runner + "." + udm.GetPlayerLevel() + ".mysterybox.collected");
                    Analytics.EventDataEnd();
                }
            }
        }

        /// <summary>
        /// Generator components are disabled during the head start; OnRunHeadStartEnd enables them
        /// again.
        /// </summary>
        void OnRunHeadStartBegin(Notify n)
        {
            foreach(GenerateSectionNew gen in genSet)
            {
                gen.enabled = false;
            }
        }

        /// <summary>
        /// Re-enables every generator, but restarts generation only on those whose object is active
        /// in the hierarchy, so generators of the hidden plane stay idle.
        /// </summary>
        void OnRunHeadStartEnd(Notify n)
        {
            foreach(GenerateSectionNew gen in genSet)
            {
                if(gen == null)
                    continue;
                gen.enabled = true;

                if(gen.gameObject == null)
                    continue;
                if(!gen.gameObject.activeInHierarchy)
                   continue;

                gen.StartGenerate();
            }
        }

        void OnEnemyKilled(Notify n)
        {
            ++levelKills;
        }

        /// <summary>
        /// Starts the end-of-run transition once. It requires the transition camera and run root,
        /// and ignores repeats while the countdown runs. The ground runner gets a five-second
        /// shield, and the countdown length is computed from its horizontal speed.
        /// </summary>
        public void OnRunEndReached(Notify n)
        {
            if(transitionCam == null || goRun == null || startTransitionCount == true)
                return;

            GetUIMgr().HideUI("UIHUD");

            startTransitionCount = true;

            RunnerController runner = GetRunnerFrom (RunnerPlane.Ground);
            if (runner == null)
                return;

            Rigidbody2D rb = runner.gameObject.GetComponent<Rigidbody2D>();



            runner.SetPowerUp ("Shield", 5.0f);
            if (rb == null)
                return;

            // Limit = 0.03 × (screen width ÷ x velocity) × 0.5 × 0.3. For example, width 1920 and
            // velocity 20 give 96, then 2.88, 1.44 and finally 0.432 seconds.
            float vel = .03f * (Screen.width / rb.velocity.x) * .5f;
            vel *= 0.3f;
            transitionTimer.SetLimit (vel);

            if (GameMgr.GetUDM().GetInt("TutorialRunDone", 0) == 0) {
                Analytics.EventDataBegin ();
                Analytics.EventSetName ("tutorial.run.end");
                Analytics.EventDataEnd ();
            }

            //save distance as current distance to fix score at 1000

            UserDataMgr udm = GetUserDataMgr ();
            if (udm != null) {
                // The target is written over the distance, so a run with target 1000 scores
                // exactly 1000 however far it went.
                GetUserDataMgr ().SetInt ("RunPlayerDistance", udm.GetInt ("RunLevelTargetDistance", 0));
            }

        }


        /// <summary>
        /// Enabling shows the transition object and camera, hides every direct child of goRun
        /// except RunTransition, and enters the Transition state. Disabling only hides the two
        /// transition objects.
        /// </summary>
        void ToggleTransition(bool  _bEnable)
        {
            if(transGO == null)
                return;

            transGO.SetActive(_bEnable);
            transitionCam.SetActive(_bEnable);

            if (!_bEnable)
                return;
            
            // disable all except the camera and ourself
            foreach(Transform child in goRun.transform) {
                if(child.name == "RunTransition")
                    continue;
                child.gameObject.SetActive(!_bEnable);
            }

            fsm.SetState ("Transition");
        }


        /// <summary>
        /// Read through DistanceReached, which reports it only outside endless mode.
        /// </summary>
        void OnRunDistanceReached(Notify n)
        {
            hasReachedDistance = true;

            Util.Log("Reached distance goal!");
        }

        // transition from vehicle stage
        void OnVehicleEndReached(Notify n)
        {
            // force is true so the ground setup runs even when currPlane already reads Ground.
            SetRunnerPlane(RunnerPlane.Ground, true);
        }

        /// <summary>
        /// Leaving for prerobot ends this game state, so Exit follows.
        /// </summary>
        public void OnTransitionDone(Notify n)
        {
            GetGameStateMgr().SetState("prerobot");

        }

        // sentai has been selected and should update stuff
        public void OnRunSentaiSelected(Notify n)
        {
            // Makes the sender's RunnerGround the player and stores its name as
            // CurrentRunnerGround. Its paired vehicle becomes CurrentRunnerSky, and the inventory
            // item whose prefab name, without "Runner", equals the sentai name is selected.
            // Senders that are not GameObjects with a RunnerGround are ignored.
            if(n == null)
                return;
            if(n.sender == null)
                return;

            GameObject selectedGO = n.sender as GameObject;
            if(selectedGO == null)
            {
                Util.LogWarning("GSRun: OnRunSentaiSelected: sender of notify not gameObject");
                return;
            }
            RunnerGround rg = selectedGO.GetComponent<RunnerGround>();
            if(rg == null)
            {
                Util.LogWarning("GSRun: OnRunSentaiSelected: sender of notify has no runnerground");
                return;
            }
            if(rg.gameObject == null)
                return;

            goPlayer = rg.gameObject;


            // update GetUserDataMgr();
            UserDataMgr udm = GetUserDataMgr();
            if(udm == null)
                return;

            string sentaiName = rg.GetCharName();

            udm.SetString("CurrentRunnerGround", sentaiName);

            // get first corresponding vehicle and make sky default vehicle
            RunnerSky rs = GetSkyControllerForGround(rg);
            // With no paired vehicle, CurrentRunnerSky keeps its old value and no inventory item
            // is selected.
            if(rs == null)
                return;
            udm.SetString("CurrentRunnerSky", rs.GetCharName());

            // Select the item corresponding to the sentai
            InventoryMgr invMgr = GameMgr.Instance.GetInventoryMgr();
            if(invMgr == null)
                return;
            List<DataInventoryItem> vList = invMgr.GetInventoryList (ResourcesStore.Type.IAP_Char);
            ResourcesStore.Info info = null;
            string stringToComp = null;
            foreach(DataInventoryItem item in vList)
            {
                info = item.GetItemInfo();
                if(info == null)
                    continue;
                stringToComp = info.runnerPrefab.name.Replace("Runner", string.Empty);

                // This comparison is case-sensitive, unlike the roster match in PreRunEnter.
                if(string.Compare( stringToComp, sentaiName) == 0)
                {
                    invMgr.SelectItem(info.idIAP);
                    break;
                }

            }

            if(IsEndless())
            {
                HighScoreMgr hsm = GameMgr.Instance.GetHighScoreMgr();
                if(hsm == null)
                    return;
            }
        }

        /// <summary>
        /// Records that the run loadout has been closed, using the name the UI system sends when it
        /// finishes hiding a screen.
        /// </summary>
        public void OnUIHideFinished(Notify n)
        {
            if (n == null)
                return;
            if (n.data == null)
                return;
			if (!n.data.Contains ("name"))
				return;

			if (String.Compare ((string)n.data ["name"], "UIRunLoadout") == 0) {
				hasDisabledRunLoadout = true;
			}
        }
        
        /// <summary>
        /// States are added only on the first entry, with Init the only one given true as the last
        /// argument. Later entries send the FSM back to Init instead.
        /// </summary>
        void InitFSM()
        {
            if(firstRun)
            {
                fsm.AddState("Init", InitEnter, InitUpdate, InitExit, true);
                fsm.AddState("Generate", GenerateEnter, GenerateUpdate, GenerateExit, false);
                fsm.AddState("PreRun", PreRunEnter, PreRunUpdate, PreRunExit, false);
                fsm.AddState("Run", RunEnter, RunUpdate, RunExit, false);
                fsm.AddState("Paused", PausedEnter, PausedUpdate, PausedExit, false);
                fsm.AddState("Revive", ReviveEnter, ReviveUpdate, ReviveExit, false);
                fsm.AddState("Quit", QuitEnter, QuitUpdate, QuitExit, false);
                fsm.AddState("Transition", TransitionEnter, TransitionUpdate, TransitionExit, false);
            }
            else
            {
                fsm.SetState("Init", true);
            }

        }

        /// <summary>
        /// Captures the reset list once: the camera, every runner, every generator and every
        /// GenerateRandomObjects under the base, inactive ones included. A non-empty list or a
        /// missing base makes it return at once.
        /// </summary>
        void InitResetObjects()
        {
            if(resetSet.Count > 0)
                return;

            if(goBase == null)
                return;

            // camera
            AddToReset(goCamera);

            // player(s)
            foreach(RunnerController r in playerSet)
            {
                if(r == null)
                    continue;
                AddToReset(r.gameObject);
            }

            // generators
            foreach(GenerateSectionNew gen in genSet)
            {
                if(gen == null)
                    continue;
                AddToReset(gen.gameObject);
            }

            // random objects
            GenerateRandomObjects[] listRO = goBase.GetComponentsInChildren<GenerateRandomObjects>(true);
            foreach(GenerateRandomObjects ro in listRO)
            {
                if(ro.gameObject == null)
                    continue;
                AddToReset(ro.gameObject);
            }


        }

        /// <summary>
        /// Every subscription here has a matching removal in RemoveListeners, which Exit calls.
        /// Adding a handler to one list without the other would leave it subscribed after the state
        /// ends. Tap, loadout and transition listeners are managed separately by the state code.
        /// </summary>
        void AddListeners()
        {
            GetNotifyMgr().AddListener(NotifyType.PauseGame, OnPauseGame);
            GetNotifyMgr().AddListener(NotifyType.UnpauseGame, OnUnpauseGame);
            GetNotifyMgr().AddListener(NotifyType.UISummaryContinue, OnUISummaryContinue);
            GetNotifyMgr().AddListener(NotifyType.UIPauseRetry, OnUIPauseRetry);
            GetNotifyMgr().AddListener(NotifyType.UIPauseQuit, OnUIPauseQuit);
            GetNotifyMgr().AddListener(NotifyType.RunPlayerDead, OnRunPlayerDead);
            GetNotifyMgr().AddListener(NotifyType.VehiclePlayerDead, OnVehiclePlayerDead);
            GetNotifyMgr().AddListener(NotifyType.PlayerRevive, OnRunPlayerRevive);
            GetNotifyMgr().AddListener(NotifyType.UIReviveExpired, OnUIReviveExpired);
            GetNotifyMgr().AddListener(NotifyType.RunCollectItem, OnCollectItem);
            GetNotifyMgr().AddListener(NotifyType.RunTogglePlane, OnTogglePlane);
            GetNotifyMgr().AddListener(NotifyType.RunNewDistanceRecord, OnNewDistanceRecord);
            GetNotifyMgr().AddListener(NotifyType.RunNewCoinRecord, OnNewCoinRecord);
            GetNotifyMgr().AddListener(NotifyType.RunHeadStartBegin, OnRunHeadStartBegin);
            GetNotifyMgr().AddListener(NotifyType.RunHeadStartEnd, OnRunHeadStartEnd);

            GetNotifyMgr().AddListener(NotifyType.RunDistanceReached, OnRunDistanceReached);
            GetNotifyMgr().AddListener(NotifyType.RunEnemyDied, OnEnemyKilled);
            GetNotifyMgr().AddListener(NotifyType.RunEndReached, OnRunEndReached);

            GetNotifyMgr().AddListener(NotifyType.RunSentaiSelected, OnRunSentaiSelected);

            GetNotifyMgr().AddListener(NotifyType.UIMysteryBoxClose, OnUIMysteryBoxClose);

			GetNotifyMgr().AddListener (NotifyType.UIHideFinished, OnUIHideFinished);

        }

        /// <summary>
        /// Must mirror AddListeners exactly, so no handler outlives the game state.
        /// </summary>
        void RemoveListeners()
        {
            GetNotifyMgr().RemoveListener(NotifyType.PauseGame, OnPauseGame);
            GetNotifyMgr().RemoveListener(NotifyType.UnpauseGame, OnUnpauseGame);
            GetNotifyMgr().RemoveListener(NotifyType.UISummaryContinue, OnUISummaryContinue);
            GetNotifyMgr().RemoveListener(NotifyType.UIPauseRetry, OnUIPauseRetry);
            GetNotifyMgr().RemoveListener(NotifyType.UIPauseQuit, OnUIPauseQuit);
            GetNotifyMgr().RemoveListener(NotifyType.RunPlayerDead, OnRunPlayerDead);
            GetNotifyMgr().RemoveListener(NotifyType.VehiclePlayerDead, OnVehiclePlayerDead);
            GetNotifyMgr().RemoveListener(NotifyType.PlayerRevive, OnRunPlayerRevive);
            GetNotifyMgr().RemoveListener(NotifyType.UIReviveExpired, OnUIReviveExpired);
            GetNotifyMgr().RemoveListener(NotifyType.RunCollectItem, OnCollectItem);
            GetNotifyMgr().RemoveListener(NotifyType.RunTogglePlane, OnTogglePlane);
            GetNotifyMgr().RemoveListener(NotifyType.RunNewDistanceRecord, OnNewDistanceRecord);
            GetNotifyMgr().RemoveListener(NotifyType.RunNewCoinRecord, OnNewCoinRecord);
            GetNotifyMgr().RemoveListener(NotifyType.RunHeadStartBegin, OnRunHeadStartBegin);
            GetNotifyMgr().RemoveListener(NotifyType.RunHeadStartEnd, OnRunHeadStartEnd);

            GetNotifyMgr().RemoveListener(NotifyType.RunDistanceReached, OnRunDistanceReached);
            GetNotifyMgr().RemoveListener(NotifyType.RunEnemyDied, OnEnemyKilled);
            GetNotifyMgr().RemoveListener(NotifyType.RunEndReached, OnRunEndReached);

            GetNotifyMgr().RemoveListener(NotifyType.RunSentaiSelected, OnRunSentaiSelected);

            GetNotifyMgr().RemoveListener(NotifyType.UIMysteryBoxClose, OnUIMysteryBoxClose);

			GetNotifyMgr().RemoveListener (NotifyType.UIHideFinished, OnUIHideFinished);



        }


        /// <summary>
        /// Stores the transform together with its world position at capture time; that position is
        /// what ResetState restores.
        /// </summary>
        void AddToReset(GameObject go)
        {
            if(go == null)
                return;

            resetSet.Add(new ResetInfo(go.transform, go.transform.position));
        }

        /// <summary>
        /// Returns a run to its starting point. It zeroes run counters and user data values, finds
        /// the run root and transition objects, restores saved positions, sends Init to each saved
        /// object, points the camera at the first player, re-inits generators and resets the
        /// revive, mystery box and civilian flags.
        /// </summary>
        void ResetState()
        {
			Util.Log(this.GetType().Name + "::" +System.Reflection.MethodBase.GetCurrentMethod().Name);

			GetUserDataMgr().SetInt("BufferedExperience", 0);
            firstPreRun = true;
			GetUserDataMgr().SetInt("RunPlayerDistance", 0);
            levelKills = 0;
            jumps = 0;
            doubleJumps = 0;
            coinsFromSky = 0;
            timeInRun = 0f;

            newDistanceRecord = false;
            newCoinRecord = false;
            
            showLoadout = true;

            hasReachedDistance = false;

            // The run root is found by absolute path once and then reactivated if it was hidden,
            // for example by ToggleTransition or QuitEnter.
            if(goRun == null)
            {
                goRun = GameObject.Find("/GameMgr/RunMode");
                if(goRun != null)
                {
                    goRun.SetActive(true);
                }
            }
            else if(goRun.active == false)
            {
                goRun.SetActive(true);
            }


            // transition camera
            if(transitionCam == null && goRun != null)
            {
                // The transition objects are looked up lazily, the first time goRun exists;
                // afterwards both are just hidden at each reset.
                transGO = Util.Find(goRun, "RunTransition", true);
                if(transGO != null)
                {
                    transGO.SetActive(false);
                    transitionCam = Util.Find(transGO, "Camera");
                }
                if(transitionCam != null)
                {
                    transitionCam.SetActive(false);
                }
            }
            else if(goRun != null)
            {
                transGO.SetActive(false);
                transitionCam.SetActive(false);
            }


            // All positions are restored first, so that no object's Init sees another object still
            // at its old place.
            foreach(ResetInfo r in resetSet)
            {
                if(r.t == null)
                    continue;
                r.t.position = r.position;
            }
            foreach(ResetInfo r in resetSet)
            {
                if(r.t == null)
                    continue;
                if(r.t.gameObject == null)
                    continue;
                GameObject go = r.t.gameObject;

                bool state = go.activeSelf;
                // Each object is activated around the Init message and then returned to its
                // previous activeSelf, so inactive objects are re-initialised without being left
                // visible.
                go.SetActive(true);
                go.SendMessage("Init", null, SendMessageOptions.DontRequireReceiver);
                go.SetActive(state);
            }


            // pre-run camera
            if(goPreRunCamera != null)
                goPreRunCamera.SetActive(true);
            
            // track to first player
            if(goCamera != null)
            {
                // Cancels any running camera tween, such as one started by TweenToCamera, before
                // tracking is re-initialised.
                iTween.Stop(goCamera);

                CameraTracking ct = goCamera.GetComponent<CameraTracking>();
                if(ct != null)
                {
                    if(goFirstPlayer != null) {
                        ct.Init(goFirstPlayer);
                        Util.LogWarning("GSRun: ResetState: Init tracking to " + goFirstPlayer.name);
                    }
                    else {
                        ct.Init();
                        Util.LogWarning("GSRun: ResetState: default Init tracking");
                    }
                }
            }
            else
            {
                Util.LogWarning("GSRun: ResetState: preruncamera not found");
            }

            // Clear gameobjects after
            foreach (GenerateSectionNew gen in genSet) {
                // Generators are re-initialised after the position and message passes.
                gen.Init ();
            }

            // Each run starts with the revive counter at 1.
            GameMgr.GetUDM().SetInt("ReviveCountThisRun", 1);
            GameMgr.GetUDM().SetBool ("RunGotMysteryBox", false);
            // Civilians are enabled during PreRun, and OnPreRunDone turns them off when the run
            // starts.
            GameMgr.GetUDM ().SetBool ("CiviliansEnabled", true);
        }

        public RunnerPlane GetCurrentRunnerPlane()
        {
            return currPlane;
        }

        /// <summary>
        /// Setup Runner
        /// </summary>
        /// <param name="p">the plane, use getuserdatamgr for other params like air type</param>
        public void SetRunnerPlane(RunnerPlane p, bool force = false)
        {
            // Switches control to plane p. It does nothing when the plane is unchanged and force
            // is false, or when there is no player. Otherwise it enables only that plane's group,
            // moves the camera to the group's camera, activates the runner stored for the plane
            // and places it at the old x position, restarts generators and posts RunPlayerChanged.
            if(currPlane == p && force == false)
            {
                return;
            }

            if(goPlayer == null)
            {
                return;
            }

			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

            if (GetTutorialMgr () != null)
                GetTutorialMgr ().Stop ();

            // The old plane is kept to decide the landing adjustments below.
            RunnerPlane from = currPlane;

            currPlane = p;

            string charName = string.Empty;
            
            // enable only corresponding group
            GameObject[] goGroups = new GameObject[2];
            GameObject currGroup = null;
            // Index 0 is GroupGround and 1 is GroupSky, matching the int value of p; a missing
            // group is skipped.
            goGroups[0] = Util.Find(goBase, "GroupGround");
            goGroups[1] = Util.Find(goBase, "GroupSky");
            for(int i = 0; i < goGroups.Length; ++i)
            {
                GameObject go = goGroups[i];
                if(go == null)
                    continue;
                if((int)p == i)
                {
                    go.SetActive(true);
                    currGroup = go;
                }
                else {
                    go.SetActive(false);
                }
            }

            if(currGroup != null) {
                GameObject camObj = Util.Find(currGroup, "Camera");
                if(camObj != null && Camera.main != null)
                {
                    CameraTracking ct = Camera.main.GetComponent<CameraTracking>();
                    if(ct != null)
                    {
                        // The second argument is true whenever the FSM is outside Run.
                        ct.TweenToCamera(camObj, !IsPlaying());
                    }
                }
            }

            if(p == RunnerPlane.Ground) {
                charName = GameMgr.GetUDM().GetString("CurrentRunnerGround", DEFAULT_RUNNER_NAME);
            } else if(p == RunnerPlane.Sky) {
                charName = GameMgr.GetUDM().GetString("CurrentRunnerSky", DEFAULT_VEHICLE_NAME);

            }

            RunnerController prevRunner = GetCurrentRunner();
            // PreSwitchMode is called only when the character actually changes, not on a forced
            // switch to the same runner.
            if(prevRunner != null && prevRunner.GetCharName() != charName)
            {
                prevRunner.PreSwitchMode();
            }

            // Starts as the current runner so the notification still names a controller when no
            // runner matches charName.
            RunnerController rControl = GetCurrentRunner ();

            // track to changed runner
            UnityEngine.Vector3 prevPos = goPlayer.transform.position;
            foreach(RunnerController r in playerSet)
            {
                if(r == null || r.gameObject == null)
                    continue;

                string rName = r.GetCharName();
                if(String.Compare (rName, charName, System.StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    goPlayer = r.gameObject;
                    goPlayer.SetActive(true);

                    Vector3 pos = goPlayer.transform.position;
                    if(from == RunnerPlane.Sky) {
                        // Coming from the sky raises the ground runner by 10 units; a runner at y
                        // 2 lands at y 12, with x taken from the previous player.
                        pos.y += 10.0f;
                    }

                    pos.x = prevPos.x;
                    goPlayer.transform.position = pos;

                    // restart to initial run state
                    if(IsPlaying())
                    {
                        // Only during Run is the runner put back into its running state; outside
                        // Run it is just placed.
                        r.StartRun();
                    }

                    rControl = r;

					// Landing from the sky puts the ground runner at its jump peak, gives it the
					// sky shield and posts DestroyInvulnerable.
					if (from == RunnerPlane.Sky) {
                        ((RunnerGround)rControl).SetJumpPeakState();
                        r.SetShieldFromSky();
                        GetNotifyMgr().PostNotify(NotifyType.DestroyInvulnerable, this);
					}
                        
                }
                else if(r == prevRunner) {
                }
                else
                {
                    r.gameObject.SetActive(false);
                }
            }

            // init generators
            foreach(GenerateSectionNew gen in genSet)
            {
                if(gen == null)
                    continue;
                if(gen.gameObject == null)
                    continue;
                // Only generators still active after the group switch restart, so the hidden
                // plane's generators stay idle.
                if(gen.gameObject.activeInHierarchy)
                    gen.StartGenerate();
            }

            NotifyMgr nm = GetNotifyMgr();
            if(nm != null)
            {
                Hashtable data = new Hashtable();
                data.Add("name", charName);
                data.Add("controller", rControl);
                data.Add("runnerplane", p);
                nm.PostNotify(NotifyType.RunPlayerChanged, this, data);
            }

        }

        /// <summary>
        /// Reads a kaiju run distance from the Swrve resource "DistanceToKaiju.4". The number left
        /// after removing "_DataFight" from the prefab name selects the attribute; for example,
        /// "_DataFight03" becomes 3 and the attribute "BaseRunDistanceTarget3". Any exception is
        /// logged, and defaultValue is returned whenever the value cannot be read.
        /// </summary>
        public static int GetDistanceToKaiju(string prefabName, int defaultValue) {
            int retVal = defaultValue;
            string resourceName = "DistanceToKaiju.4";
            string swrveVar = "BaseRunDistanceTarget";
            try {
                // Get the Swrve Resource Manager and attempt to retreive the Resource with the ID specified.
                SwrveResourceManager resourceManager = SwrveComponent.Instance.SDK.ResourceManager;
                SwrveResource resource = resourceManager.GetResource (resourceName);

                string[] splitArr = new string[]{"_DataFight"};
                string[] prefabNameArr = prefabName.Split (splitArr, System.StringSplitOptions.RemoveEmptyEntries);
                string parsedSwrveVar = swrveVar + int.Parse (prefabNameArr [0]);

                if (resource.Attributes.ContainsKey(parsedSwrveVar)) {
                    string valueStr = resource.Attributes[parsedSwrveVar];
                    return int.Parse (valueStr);
                }
            } catch (System.Exception ex) {
                /* Unable to query for a resource with this ID. */
                Debug.LogError("Something went wrong trying to get kaiju distance values from Swrve :" + ex.ToString());

            }

            // Reached both after an exception and when the attribute is simply missing.
            Debug.LogError ("returning default distance, unable to get swrve variable");
            return retVal;
        }


        /// <summary>
        /// Sets the run target for the current robot level: the Swrve distance, or the fight data's
        /// base distance, plus bonusDistanceModifier when the inventory holds the distance mod. For
        /// example, base 1000 with bonus 200 stores 1200. A robot level of -1, or missing fight
        /// data, leaves the stored target unchanged.
        /// </summary>
        void SetRunDistance()
        {
            UserDataMgr udm = GetUserDataMgr ();
            if (udm == null)
                return;

            int currRobot = udm.GetInt("RobotCurrentLevel", 0);
            if(currRobot == -1)
                return;

            GameObject goFightData = GSRobot.GetFightDataObject(currRobot);
            if(goFightData == null)
                return;

            DataRobotFight data = goFightData.GetComponent<DataRobotFight>();
            if(data != null)
            {
                int distance = 0;
                // Robot level 0 always targets the tutorial kaiju instead of the fight data's
                // title card.
                if (currRobot > 0)
                    udm.SetString ("CurrentKaijuTarget", data.kaijuTitleCard);
                else
                    udm.SetString ("CurrentKaijuTarget", "TutorialNegatron");
                distance = GetDistanceToKaiju(data.gameObject.name, data.baseRunDistanceTarget);

                InventoryMgr invMgr = GameMgr.Instance.GetInventoryMgr();
                if(invMgr == null)
                    return;
                if(data == null)
                    return;

				if (invMgr.HasRunDistanceMod (data))
					distance += data.bonusDistanceModifier;

                udm.SetInt("RunLevelTargetDistance", distance );
            }
        }


        /// <summary>
        /// Adds the coins from sky.
        /// </summary>
        /// <param name="c">Coins obtained from sky segment</param>
        public void AddCoinsFromSky(int c)
        {
            // Zero is ignored; any other value is added to the running total, which ResetState
            // zeroes.
            if (c == 0)
                return;

            coinsFromSky += c;
        }


        /// <summary>
        /// Determine if current distance has exceeded target distance
        /// </summary>
        /// <returns><c>true</c>, if endzone is reached, <c>false</c> otherwise.</returns>
        public bool DistanceReached()
        {
            // Endless runs have no distance goal, so this reports false even after a
            // RunDistanceReached notification.
            if(isEndless)
                return false;

            return hasReachedDistance;
        }

        /// <summary>
        /// Determines whether this instance is endless.
        /// </summary>
        /// <returns><c>true</c>, if this instance is endless; otherwise, <c>false</c>.</returns>
        public bool IsEndless()
        {
            return isEndless;
        }


        /// <summary>
        /// Gets the current instance of runnercontroller
        /// </summary>
        /// <returns>the runnerController</returns>
        public RunnerController GetCurrentRunner()
        {
            // Returns the controller on the current player object, which may be a ground or a sky
            // runner.
            if(goPlayer == null)
                return null;

            return goPlayer.GetComponent<RunnerController>();
        }

        /// <summary>
        /// Number of robot and minions killed in level
        /// </summary>
        /// <returns>kill count</returns>
        public int GetLevelKills()
        {
            // Counts RunEnemyDied notifications since the last ResetState.
            return levelKills;
        }

        public void IncrementJump()
        {
            jumps ++;
        }

        public void IncrementDoubleJump()
        {
            doubleJumps ++;
        }

        /// <summary>
        /// Carries speed across a plane switch: from the ground runner's current speed to the
        /// vehicle's horizontal speed, or the other way when srcPlane is Sky. It does nothing
        /// unless both runners can be found.
        /// </summary>
        void TransferSpeed(RunnerPlane srcPlane)
        {
            if(playerSet == null)
                return;

            RunnerGround rg = null;
            RunnerSky rs = null;

            rg = (RunnerGround)GetRunnerFrom(RunnerPlane.Ground);
            rs = (RunnerSky)GetRunnerFrom(RunnerPlane.Sky);
            if(rg == null || rs == null)
                return;

            if(srcPlane == RunnerPlane.Ground)
            {
                rs.horzSpeed = rg.speedCurrent;
                Util.Log("rg -> rs: " + rs.horzSpeed);
            }
            else
            {
                rg.speedCurrent = rs.horzSpeed;
                Util.Log("rs -> rg" + rg.speedCurrent);
            }
        }



        /// <summary>
        /// Gets the current GameRun::RunnerPlane
        /// </summary>
        /// <returns>The runner plane.</returns>
        protected RunnerPlane GetRunnerPlane()
        {
            // Same value as GetCurrentRunnerPlane, available to subclasses.
            return currPlane;
        }

        /// <summary>
        /// Finds both stored runners by name, ignoring case, and returns the one for the requested
        /// plane. It returns null unless both the ground and the sky runner are present, even when
        /// only one is asked for. A controller matching the ground name is cast to RunnerGround,
        /// and one matching the sky name to RunnerSky.
        /// </summary>
        protected RunnerController GetRunnerFrom(RunnerPlane plane)
        {
            string runnerGround = GameMgr.GetUDM().GetString("CurrentRunnerGround", DEFAULT_RUNNER_NAME);
            string runnerSky = GameMgr.GetUDM().GetString("CurrentRunnerSky", DEFAULT_VEHICLE_NAME);
            RunnerGround runnerGroundCtrl = null;
            RunnerSky runnerSkyCtrl = null;

            foreach(RunnerController r in playerSet)
            {
                if(r == null || r.gameObject == null)
                    continue;

                string rName = r.GetCharName();
                if(String.Compare (rName, runnerGround, System.StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    runnerGroundCtrl = (RunnerGround)r;
                }
                else if(String.Compare (rName, runnerSky, System.StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    runnerSkyCtrl = (RunnerSky)r;
                }
            }
            if(runnerGroundCtrl == null || runnerSkyCtrl == null)
                return null;

            if(plane == RunnerPlane.Ground)
                return runnerGroundCtrl;
            else if(plane == RunnerPlane.Sky)
                return runnerSkyCtrl;

            return null;
        }

        /// <summary>
        /// Counts the children of the _DataRuns object, or returns 0 when that object is absent.
        /// </summary>
        public static int GetRunDataCount()
        {
            GameObject go = GameObject.Find(DATA_RUNS);
            if(go != null)
            {
                return go.transform.childCount;
            }
            return 0;
        }

        /// <summary>
        /// Builds names such as "_DataCity07" for index 7; indexes of 100 and above are not padded,
        /// for example "_DataCity100". Returns null when no active object has that name.
        /// </summary>
        public static GameObject GetRunDataObject(int index)
        {
            string name = string.Format("{0}{1,0:D2}", DATA_CITY_NAME, index);
            return GameObject.Find(name);
        }

        /// <summary>
        /// Return the main object holding all the stuff
        /// </summary>
        /// <returns>The object name.</returns>
        public virtual string GetBaseObjectName()
        {
            // These virtual names let a subclass reuse the run flow with other scene objects and
            // UI screens.
            return "RunMode";
        }
        public virtual string GetPlayerName()
        {
            return "Player";
        }
        public virtual string GetGeneratorName()
        {
            return "Generator";
        }
        public virtual string GetThemePrefix()
        {
            return "Theme";
        }
        public virtual string GetCameraName()
        {
            return "MainCamera";
        }
        public virtual string GetPreRunCameraName()
        {
            return "PreRunCamera";
        }
        public virtual string GetUISummaryName()
        {
            return "UIStageSummary";
        }
        public virtual string GetUIMysteryBoxName() {
            return "UIMysteryBox";
        }

        public virtual string GetThemeName()
        {
            return themeName;
        }


        /// <summary>
        /// Returns the vehicle paired with the given sentai by the first association whose ground
        /// name matches, ignoring case; a warning is logged and null returned when there is none.
        /// </summary>
        RunnerSky GetSkyControllerForGround(RunnerGround _rg)
        {
            RunnerSky returnRunner = null;
            if(_rg == null)
            {
                return null;
            }

            if(controllerPairs == null)
            {
                Util.LogWarning("GSRun: GetSkyControllerForGround: controllerPairs is null!");
                return null;
            }
            foreach(RunnerAssociation association in controllerPairs)
            {
                if(String.Compare( association.ground.GetCharName(), _rg.GetCharName(), System.StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    returnRunner = association.sky;
                    break;
                }
            }
            if(returnRunner == null)
            {
                Util.LogWarning("GSRun: GetSkyControllerForGround: associated skyRunner for " + _rg.GetCharName() + " not found!");
            }
            return returnRunner;
        }

        /// <summary>
        /// Stores the current distance as the new distance record only when it is strictly greater.
        /// With no record saved the default is 1, so a distance of 1 stores nothing while 2 does.
        /// </summary>
        void UpdateHighScoreFromCurrentDistance() {

            UserDataMgr udm = GetUserDataMgr();
            if(udm == null)
                return;

            int curr = udm.GetInt("RunPlayerDistance", 0);
            int record = udm.GetInt("HighScoreDistance", 1);

            Util.LogDebug("GSRun: UpdateHighScoreFromCurrentDistance: curr " + curr + ", record " + record);

            if(curr > record)
            {
                udm.SetInt("HighScoreDistance", curr);
            }
        }

        void UpdateGameCenterEndlessScore(WorldCity city, int score) {
        }

        /// <summary>
        /// The run statistics below are zeroed by ResetState and read through these getters, for
        /// example by a summary screen.
        /// </summary>
        public int GetCoinsFromSky()
        {
            return coinsFromSky;
        }

        public int GetJumps()
        {
            return jumps;
        }

        public int GetDoubleJumps()
        {
            return doubleJumps;
        }


        /// <summary>
        /// Scaled seconds since the last reset; paused time is not counted because timeScale is
        /// then 0.
        /// </summary>
        public float GetTimeInRun()
        {
            return timeInRun;
        }

        /// <summary>
        /// Location name from the level's DataProcHolder on Enter, or empty when the level has
        /// none.
        /// </summary>
        public string GetLocation()
        {
            return locName;
        }
    }
}
