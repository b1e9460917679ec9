/*
 * Acts as the single, persistent game-wide hub. It owns the manager objects, registers the game
 * states, drives per-frame updates and hands out managers and data components through getters.
 * Start keeps the first instance and destroys any later copy, then sets frame rate, language and
 * texture quality and subscribes OnLoadFinished to the LoadFinished notification. StartLoading
 * plays a sound and loads the data scene additively. Once loading reports finished, OnLoadFinished
 * sets up billing, audio, inventory and high scores. Until then isLoading stays true and the pause
 * and quit handlers do nothing, so no save or notification happens mid-load.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Unibill;

namespace LORVINEX {
	public class GameMgr : MonoBehaviour {
		#region Singleton
		/// <summary>
		/// Set only by the first GameMgr to reach Start and null before that, so static callers
		/// such as GetUDM must handle null.
		/// </summary>
		private static GameMgr instance;

		[SerializeField]
		private GoogleAnalyticsV3 googleAnalytics;

		private byte[] buffer;
		
		/// <summary>
		/// Found by name in Awake and kept inactive until OnLoadFinished turns it on; stays null if
		/// no object of that name exists at Awake.
		/// </summary>
		private GameObject goGoals;

		public static GameMgr Instance { get { return instance; } }
		#endregion //Singleton
		
		
		#region Managers
		
		private NotifyMgr notifyMgr = new NotifyMgr();
		private GameStateMgr gameStateMgr = new GameStateMgr();
		private ScreenshotTaker screenshotTaker;
		private SkinMgr skinMgr = new SkinMgr();
		private UIMgr uiMgr = new UIMgr();
		private UserDataMgr userDataMgr = new UserDataMgr();
		private AudioMgr audioMgr = new AudioMgr();
		private GOPoolMgr poolMgr = new GOPoolMgr();
		private TutorialMgr tutorialMgr = new TutorialMgr();
		private AchievementMgr achievementMgr = new AchievementMgr();
		private DailyReward dailyReward = new DailyReward();
		/// <summary>
		/// Created in OnLoadFinished, not here, so it is null until loading ends and its getter
		/// logs an error while it is.
		/// </summary>
		private InventoryMgr inventoryMgr;
		/// <summary>
		/// Same lifetime as inventoryMgr but built after it, so a missing Store asset leaves both
		/// null.
		/// </summary>
		private HighScoreMgr highScoreMgr;
		/// <summary>
		/// Loaded from Resources on first request and then cached.
		/// </summary>
		private AltitudePlatformConfig altPlatConfig;
		#endregion
		/// <summary>
		/// Cleared only by OnLoadFinished; while true, the pause and quit handlers return at once.
		/// </summary>
		private bool isLoading = true;

		void Awake() {
			// Runs on every instance, duplicates included, before Start's singleton check; a
			// duplicate's registrations go away with its own GameStateMgr when it is destroyed.
			// Only splash is added with true.
			gameStateMgr.Add("splash", new GSSplash(), true);
			gameStateMgr.Add("loading", new GSLoading(), false);
			gameStateMgr.Add("mainmenu", new GSMainMenu(), false);
			gameStateMgr.Add("robot", new GSRobot(), false);
			gameStateMgr.Add("run", new GSRun(), false);
			#region Vees
			gameStateMgr.Add("prerun", new GSPreRun(), false);
			gameStateMgr.Add("prerobot", new GSPreRobot(), false);			
			#endregion
			goGoals = GameObject.Find("_Goals");
			if (goGoals)
				goGoals.SetActive(false);
			
			SwrveLog.Verbose = false;
		}
		
		void Start() {
			// Destroy duplicate gameobject
			if (instance == null) {
				instance = this;
				DontDestroyOnLoad(instance);
			}
			else {
				Destroy(this.gameObject);
				return;
			}
			AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
			AppsFlyer.trackAppLaunch();

			Application.targetFrameRate = 60;
			I2.Loc.LocalizationManager.CurrentLanguage = Application.systemLanguage.ToString();
			Util.LogDebug("Setting language to " + I2.Loc.LocalizationManager.CurrentLanguage);
			
			Util.Log("System Memory " + SystemInfo.systemMemorySize);
			Util.Log("GPU Memory "+SystemInfo.graphicsMemorySize);
			
			// memory saving for small screen
			if (Screen.width*Screen.height <= 1024000) {
				QualitySettings.masterTextureLimit = 1;
				Util.Log("Using half texture size");
			}
			else {
				QualitySettings.masterTextureLimit = 0;
				Util.Log("Using full texture size");
			}

			GameObject obj = GameObject.Find("UISplash");
			NGUITools.SetActive(obj, false);
			
			// Billing, audio, inventory and high score setup is deferred to OnLoadFinished, which
			// runs when this notification arrives.
			Instance.GetNotifyMgr().AddListener(NotifyType.LoadFinished, OnLoadFinished);

			// MultiPlayer always returns false, so this block always runs.
			if (!MultiPlayer) {
				Transactions.Init();

				uiMgr.Init();
				achievementMgr.Init();

				Util.Log("Seconds to next day " + GetDailyReward().GetSecondsToNextDay());

			}
		}
		
		/// <summary>
		/// Updates UI, then game state, tutorial and user data, in that order, once per frame.
		/// </summary>
		void Update() {
			if(uiMgr!=null)
				uiMgr.Update();
			
			if(gameStateMgr!=null)
				gameStateMgr.Update();
			
			if(tutorialMgr!=null)
				tutorialMgr.Update();

			if(userDataMgr!=null)
				userDataMgr.Update();
		}

		/// <summary>
		/// Draws the achievement debug text twice, black offset by one pixel under white, to give a
		/// shadow; nothing is drawn when the string is null or empty.
		/// </summary>
		void OnGUI() {
			if (achievementMgr!=null) {
				string debugString = achievementMgr.GetDebugString();
				if (!string.IsNullOrEmpty(debugString)) {
					GUI.contentColor = Color.black;
					GUI.Label(new Rect(11,11,500,500), debugString);

					GUI.contentColor = Color.white;
					GUI.Label(new Rect(10,10,500,500), debugString);
				}
			}
		}

		#region Managers
		
		public NotifyMgr GetNotifyMgr() {
			return notifyMgr;
		}
		
		public GameStateMgr GetGameStateMgr() {
			return gameStateMgr;
		}
		
		/// <summary>
		/// Looks the component up on the main camera on first use and caches it; while there is no
		/// main camera or component it returns null and retries on the next call.
		/// </summary>
		public ScreenshotTaker GetScreenshotTaker() {
			if (screenshotTaker == null) {
				Camera cam = Camera.main;
				if (cam != null && cam.gameObject != null) {
					screenshotTaker = cam.gameObject.GetComponent<ScreenshotTaker>();
				}
			}
			return screenshotTaker;
		}

		public SkinMgr GetSkinMgr() {
			return skinMgr;
		}
		
		public UIMgr GetUIMgr() {
			return uiMgr;
		}
		
		/// <summary>
		/// Static so callers need no instance; returns null until Start has set the singleton.
		/// </summary>
		public static UserDataMgr GetUDM() {
			if (Instance == null)
				return null;
			return Instance.userDataMgr;
		}
		
		public AudioMgr GetAudioMgr() {
			return audioMgr;
		}
		
		public GOPoolMgr GetPoolMgr() {
			return poolMgr;
		}
		
		public TutorialMgr GetTutorialMgr() {
			return tutorialMgr;
		}
		
		public AchievementMgr GetAchievementMgr() {
			return achievementMgr;
		}
		
		public DailyReward GetDailyReward() {
			return dailyReward;
		}
		
		/// <summary>
		/// Null until OnLoadFinished has loaded the Store asset; in that case callers get null and
		/// an error is logged.
		/// </summary>
		public InventoryMgr GetInventoryMgr() {
			if (inventoryMgr == null)
				Util.LogError("GameMgr: InventoryMgr not yet ready!");
			return inventoryMgr;
		}
		
		public HighScoreMgr GetHighScoreMgr() {
			if (highScoreMgr == null)
				Util.LogError("GameMgr: HighScoreMgr not yet initialized!");
			return highScoreMgr;
		}
		
		public AltitudePlatformConfig GetAltPlatformConfig() {
			if (altPlatConfig == null)	{
				altPlatConfig = Resources.Load<AltitudePlatformConfig>("AltitudePlatformConfig");
			}
			return altPlatConfig;
		}
		#endregion
		
		public void StartLoading() {
			StartCoroutine(LoadingCoroutine());
		}
		
		
		/// <summary>
		/// Two end-of-frame waits pass before anything happens. The sound plays only when an
		/// AudioSource is attached and SFX is enabled. The _Data scene is then loaded additively so
		/// the current scene stays, and the SceneLoader on this object, if any, starts its own
		/// loading.
		/// </summary>
		private IEnumerator LoadingCoroutine() {
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			
			
			if (audio != null)
				if (audioMgr!=null)
					if (audioMgr.IsSfxEnabled())
						audio.Play();
			
			yield return new WaitForEndOfFrame();
			
			Application.LoadLevelAdditive("_Data");
			
			SceneLoader sl = gameObject.GetComponent<SceneLoader>();
			if (sl != null) 
				sl.StartLoading();
		}
		
		#region coroutines
		public void GarbageCollect(float delay = 0.0f) {
			StartCoroutine(GarbageCollectCR(delay));
		}
		
		/// <summary>
		/// Waits one frame, then the optional delay in seconds (none for 0 or less), runs a full GC
		/// and yields until unused assets are unloaded.
		/// </summary>
		private IEnumerator GarbageCollectCR(float delay) {
			yield return null;
			if (delay > 0)
				yield return new WaitForSeconds(delay);
			GC.Collect();
			yield return Resources.UnloadUnusedAssets();
		}
		#endregion
		
		#region Run Data
		GameObject goDataMgr;
		/// <summary>
		/// Finds DataManager under this object once and caches it; a failed lookup is retried on
		/// the next call.
		/// </summary>
		public GameObject GetGoDataMgr() {
			if (goDataMgr == null) {
				goDataMgr = Util.Find(gameObject, "DataManager");
			}
			return goDataMgr;
		}

		DataEnemy dataEnemy;
		/// <summary>
		/// Each data getter below caches its component from DataManager. If DataManager is missing
		/// it returns null without caching, and a missing component stays null, so both cases retry
		/// on later calls.
		/// </summary>
		public DataEnemy GetDataEnemy() {
			if (dataEnemy == null) {
				GameObject go = GetGoDataMgr();
				if (go == null)
					return null;

				dataEnemy = go.GetComponent<DataEnemy>();
			}
			return dataEnemy;
		}
		
		DataPowerUp dataPowerUp;
		public DataPowerUp GetDataPowerUp() {
			if (dataPowerUp == null) {
				GameObject go = GetGoDataMgr();
				if (go == null)
					return null;
				dataPowerUp = go.GetComponent<DataPowerUp>();
			}
			return dataPowerUp;
		}
		
		DataRunMode dataRunMode;
		public DataRunMode GetDataRunMode() {
			if (dataRunMode == null) {
				GameObject go = GetGoDataMgr();
				if (go == null)
					return null;
				dataRunMode = go.GetComponent<DataRunMode>();
				if (dataRunMode == null){
					Util.Log("data run mode == null");
				}
			}
			return dataRunMode;
		}
		
		DataVehicleMode dataVehicleMode;
		public DataVehicleMode GetDataVehicleMode() {
			if (dataVehicleMode == null) {
				GameObject go = GetGoDataMgr();
				if (go == null)
					return null;
				dataVehicleMode = go.GetComponent<DataVehicleMode>();
				if (dataVehicleMode == null){
					Util.Log("data Vehicle mode == null");
				}
			}
			return dataVehicleMode;
		}
		
		DataRobotMode dataRobotMode;
		/// <summary>
		/// Unlike the other data getters, robot data is not looked up; it stays null until
		/// something calls SetDataRobotMode.
		/// </summary>
		public void SetDataRobotMode(DataRobotMode source) {
			dataRobotMode = source;
		}
		public DataRobotMode GetDataRobotMode() {
			return dataRobotMode;
		}
		
		DataConstants dataConstants;
		public DataConstants GetDataConstants() {
			if (dataConstants == null) {
				dataConstants = Resources.Load<DataConstants>("Constants");
			}
			return dataConstants;
		}
		#endregion
		
		#region refactory
		
		#region getter
		/// <summary>
		/// Returns the current state's player object, or null when there is no state manager or
		/// current state.
		/// </summary>
		public GameObject GetPlayerGO() {
			GameStateMgr sMgr = GetGameStateMgr();
			if (sMgr == null) return null;
			
			GameState cs = sMgr.GetCurrentState();
			if (cs == null) return null;
			
			return cs.GetPlayerGO();
		}
		
		/// <summary>
		/// Same lookup, but for the named state whether or not it is current.
		/// </summary>
		public GameObject GetPlayerGO(string stateName) {
			GameStateMgr sMgr = GetGameStateMgr();
			if (sMgr == null) return null;
			
			GameState s = sMgr.GetGameState(stateName);
			if (s == null) return null;
			
			return s.GetPlayerGO();
		}
		#endregion
		#endregion
		
		#region Callbacks
		
		/// <summary>
		/// Clears isLoading first, so pause and quit handling starts even if a later step fails.
		/// Any failed asset load logs an error and returns, leaving the managers after it null:
		/// without Store, neither inventory nor high score manager exists. The HighScoreMgr is only
		/// constructed here; its Init is a separate call.
		/// </summary>
		private void OnLoadFinished(Notify n) {
			Util.LogDebug("OnLoadFinished");
			isLoading = false;
			UnibillInit();
			GPHelper.Init();
			if(audioMgr!=null)
				audioMgr.Init();
			if (goGoals != null)
				goGoals.SetActive(true);
			
			// init inventoryMGR
			ResourcesStore storeDataRef = Resources.Load<ResourcesStore>("Store");
			if (storeDataRef == null) {
				Util.LogError("GameMgr: OnLoadFinished: Resources.Load Store asset failed!");
				return;
			}
			
			inventoryMgr = new InventoryMgr(storeDataRef);
			if (inventoryMgr == null) {
				Util.LogError("GameMgr: OnLoadFinished: failed to instantiate inventoryMgr!");
				return;
			}
			
			// init highScoreMGR
			DataHighScore scoreDataRef = Resources.Load<DataHighScore>("DataHighScore");
			if (scoreDataRef == null) {
				Util.LogError("GameMgr: OnLoadFinished: Resources.Load DataHighScore asset failed!");
				return;
			}
			
			highScoreMgr = new HighScoreMgr(scoreDataRef);
			if (highScoreMgr == null) {
				Util.LogError("GameMgr: OnLoadFinished: failed to instantiate highScoreMgr!");
				return;
			}
			Util.LogDebug("Finished OnLoadFinished!");
		}

		#endregion

		private void UnibillInit() {
			try {
				// Subscribes before Initialise so the ready callback cannot be missed; any
				// exception is logged as a warning and startup continues.
				Unibiller.onBillerReady += UnibillOnInitialized;
				Unibiller.Initialise();
			} catch(Exception e) {
				Util.LogWarning("Failed to initialize Unibill: " + e.ToString());
			}
		}

		private void UnibillOnInitialized(UnibillState result) {
			Util.LogDebug("UnibillOnInitialized result=" + result.ToString());
		}

		#region OnApplication

		public void OnApplicationFocus(bool focus) {
		}

		/// <summary>
		/// Does nothing during loading or when the current state is not pausable. Pausing saves
		/// user data and schedules the daily-reward notification, and resuming cancels pending
		/// notifications; the state manager is told either way.
		/// </summary>
		public void OnApplicationPause(bool pauseStatus)
		{
			if (gameStateMgr == null)
				return;
			
			if (isLoading ||
			    !gameStateMgr.IsCurrentStatePausable()) {
				return;
			}
			
			
			if (pauseStatus == true) {
				// saving userData while pausing
				if (userDataMgr != null) {
					userDataMgr.Save ();
				}

				DoLocalNotification();
			} else {
				CancelLocalNotification();
			}

			gameStateMgr.OnApplicationPause(pauseStatus);
		}

		/// <summary>
		/// Skipped while loading. Otherwise it saves user data, lets the state manager handle quit,
		/// then schedules the notification.
		/// </summary>
		public void OnApplicationQuit() {
			if (isLoading) {
				return;
			}
			// saving userData after quit
			if (userDataMgr != null) {
				userDataMgr.Save ();
			}
			
			if (gameStateMgr != null) {
				gameStateMgr.OnApplicationQuit ();
			}

			DoLocalNotification();
		}
		#endregion

		private void CancelLocalNotification() {
			// The Java call below needs the current thread attached to the JVM first.
			AndroidJNI.AttachCurrentThread();

			using (AndroidJavaClass classActivity = new AndroidJavaClass ("com.altitude.localnotification.Main"))
				classActivity.CallStatic ("cancelAll");
		}

		private void DoLocalNotification() {
			DailyReward dr = GetDailyReward();
			if (dr == null)
				return;
			// The notification fires 8 hours after the next day starts. For example, with 3600
			// seconds left until then, sec is 3600 + 28800 = 32400.
			int sec = dr.GetSecondsToNextDay();
			sec += 8 * 3600; // add 8 hours
			string title = String.Empty;
			string text = String.Empty;
			const string Notify_DailyReward = "DAILY_REWARD";
			// Title and text come from the localized LocalNotif entry named DAILY_REWARD. If the
			// asset or entry is missing they stay empty and the notification is still created.
			ResourcesLocalNotif resNotif = Resources.Load<ResourcesLocalNotif>("LocalNotif");
			if (resNotif!=null) {
				foreach (ResourcesLocalNotif.NotifData notif in resNotif.notifSet){
					if(Util.StringCompare(notif.name, Notify_DailyReward) == 0) {
						title = Util.GetLoc (notif.title);
						text = Util.GetLoc (notif.text);
						break;
					}
				}
			}
			Util.LogDebug("Notification seconds=" + sec + " title= " + title + " text= " + text);

			AndroidJNI.AttachCurrentThread();

			using (AndroidJavaClass classActivity = new AndroidJavaClass ("com.altitude.localnotification.Main"))
				classActivity.CallStatic ("create", sec, title, text);
		}

		#region public methods

		/// <summary>
		/// Always false, so the single-player setup in Start always runs.
		/// </summary>
		public static bool MultiPlayer {
			get {
				return false;
			}
		}

		#endregion
	}
}
