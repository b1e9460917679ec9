namespace LORVINEX
{
	/// <summary>
	/// Keys under which player settings and progress are saved. Storage is indexed by the string
	/// value, not the member name. Changing a value leaves data saved under the old string
	/// unreachable.
	/// </summary>
	public class PrefsTypes
	{
		/// <summary>
		/// If Prefs is migrated to UserData
		/// </summary>
		public const string MigratedFromPrefs = "MigratedFromPrefs";
		/// <summary>
		/// The first launch date
		/// </summary>
		public const string FirstLaunchDate = "FirstLaunchDate";
		/// <summary>
		/// The plays this session.
		/// </summary>
		public const string PlaysThisSession = "PlaysThisSession";
		/// <summary>
		/// The play count during the running session.
		/// </summary>
		public const string PlayCount = "PlayCount";
		/// <summary>
		/// The play count for running mode only
		/// </summary>
		public const string PlayCountRun = "PlayCountRun";
		/// <summary>
		/// The play count for robot mode only
		/// </summary>
		public const string PlayCountRobot = "PlayCountRobot";
		/// <summary>
		/// The total revives.
		/// </summary>
		public const string TotalRevives = "TotalRevives";
		/// <summary>
		/// The revive count this run.
		/// </summary>
		public const string ReviveCountThisRun = "ReviveCountThisRun";
		/// <summary>
		/// The run death count.
		/// </summary>
		public const string RunDeathCount = "RunDeathCount";
		/// <summary>
		/// The total run time.
		/// </summary>
		public const string TotalRunTime = "TotalRunTime";
		/// <summary>
		/// The average run time.
		/// </summary>
		public const string AverageRunTime = "AverageRunTime";
		/// <summary>
		/// The total coins.
		/// </summary>
		public const string TotalCoins = "TotalCoins";
		/// <summary>
		/// The current coins.
		/// </summary>
		public const string CurrentCoins = "CurrentCoins";
		/// <summary>
		/// The total gems.
		/// </summary>
		public const string TotalGems = "TotalGems";
		/// <summary>
		/// The bought gems.
		/// </summary>
		public const string BoughtGems = "BoughtGems";
		/// <summary>
		/// The earned gems.
		/// </summary>
		public const string EarnedGems = "EarnedGems";
		/// <summary>
		/// The current hero ground.
		/// </summary>
		public const string CurrentRunnerGround = "CurrentRunnerGround";
		/// <summary>
		/// The current hero sky.
		/// </summary>
		public const string CurrentRunnerSky = "CurrentRunnerSky";
		/// <summary>
		/// The current perfect group.
		/// </summary>
		public const string CurrentPerfectGroup = "CurrentPerfectGroup";
		/// <summary>
		/// The current enemy kill.
		/// </summary>
		public const string CurrentEnemyKill = "CurrentEnemyKill";
		/// <summary>
		/// The current episode.
		/// </summary>
		public const string CurrentEpisode = "CurrentEpisode";
		/// <summary>
		/// Is endless mode
		/// </summary>
		public const string RunIsEndlessMode = "RunIsEndlessMode";
		/// <summary>
		/// The hero distance.
		/// </summary>
		public const string RunPlayerDistance = "RunPlayerDistance";
		/// <summary>
		/// Whether the run level was finished.
		/// </summary>
		public const string RunFinishedLevel = "RunFinishedLevel";
		/// <summary>
		/// The current level.
		/// </summary>
		public const string RunCurrentLevel = "RunCurrentLevel";
		/// <summary>
		/// The level target distance.
		/// </summary>
		public const string RunLevelTargetDistance = "RunLevelTargetDistance";
		/// <summary>
		/// The run vehicle current duration.
		/// </summary>
		public const string RunVehicleCurrDuration = "RunVehicleCurrDuration";
		/// <summary>
		/// The run vehicle max duration.
		/// </summary>
		public const string RunVehicleMaxDuration = "RunVehicleMaxDuration";
		/// <summary>
		/// Is got mystery box.
		/// </summary>
		public const string RunGotMysteryBox = "RunGotMysteryBox";
		/// <summary>
		/// Is the robot player win.
		/// </summary>
		public const string RobotPlayerWin = "RobotPlayerWin";
		/// <summary>
		/// Is the robot player loss.
		/// </summary>
		public const string RobotPlayerLoss = "RobotPlayerLoss";
		/// <summary>
		/// The robotPlayer losing streak.
		/// </summary>
		public const string RobotPlayerLosingStreak = "RobotPlayerLosingStreak";
		/// <summary>
		/// The is finished level. 
		/// Is the player has beaten the boss or not
		/// </summary>
		public const string RobotFinishedLevel = "RobotFinishedLevel";
		/// <summary>
		/// The current fight level.
		/// </summary>
		public const string RobotCurrentLevel = "RobotCurrentLevel";
		/// <summary>
		/// The RobotPlayer bonus health.
		/// Set before a run, set/accumulated per level as user won or not used
		/// </summary>
		public const string RobotPlayerBonusHP = "RobotPlayerBonusHP";
		/// <summary>
		/// The RobotPlayer sword fail.
		/// If true, the robotplayer doesn't place swords and it's robot is always using the buff
		/// </summary>
		public const string RobotSwordFail = "RobotSwordFail";
		/// <summary>
		/// The right tap mode.
		/// </summary>
		public const string RightTapMode = "RightTapMode";
		/// <summary>
		/// The player level.
		/// </summary>
		public const string PlayerLevel = "PlayerLevel";
		/// <summary>
		/// if the player has finished progression in robotPlayer
		/// </summary>
		public const string TutorialRobotDone = "TutorialRobotDone";
		/// <summary>
		/// if the player has finished progression in runnerPlayer
		/// </summary>
		public const string TutorialRunDone = "TutorialRunDone";
		/// <summary>
		/// if the player has ridden a vehicle
		/// </summary>
		public const string TutorialVehDone = "TutorialVehDone";
		/// <summary>
		/// if the player knows how to navigate the world map
		/// </summary>
		public const string TutorialMapDone = "TutorialMapDone";
		/// <summary>
		/// Flag to display how to access guild shop only once
		/// </summary>
		public const string TutorialStoreDone = "TutorialStoreDone";
		/// <summary>
		/// total time the player has spent playing
		/// </summary>
		public const string TotalPlayingTime = "TotalPlayingTime";
		/// <summary>
		/// total distance the player has traveled
		/// </summary>
		public const string TotalDistanceRun = "TotalDistanceRun";
		/// <summary>
		/// daily reward date (y)
		/// </summary>
		public const string DailyRewardStartY = "DailyRewardStartY";
		/// <summary>
		/// daily reward date (m)
		/// </summary>
		public const string DailyRewardStartM = "DailyRewardStartM";
		/// <summary>
		/// daily reward date (d)
		/// </summary>
		public const string DailyRewardStartD = "DailyRewardStartD";
		/// <summary>
		/// daily reward counter since start date
		/// </summary>
		public const string DailyRewardCount = "DailyRewardCount";
		/// <summary>
		/// has the player ever visited the store? reserved for onboarding
		/// </summary>
		public const string HasVisitedStore = "HasVisitedStore";
		/// <summary>
		/// last viewed date of store
		/// </summary>
		public const string StoreLastViewed = "StoreLastViewed";
		/// <summary>
		/// high score: coins collected
		/// </summary>	
		public const string HighScoreCoins = "HighScoreCoins";
		/// <summary>
		/// high score: distance traveled
		/// </summary>	
		public const string HighScoreDistance = "HighScoreDistance";
		/// <summary>
		/// level: login time since can level up last
		/// </summary>	
		public const string TimeSinceLevelUp = "TimeSinceLevelUp";
		/// <summary>
		/// level: date since can level up last
		/// </summary>	
		public const string DateSinceLevelUp = "DateSinceLevelUp";
		/// <summary>
		/// level: runs played since can level up last
		/// </summary>	
		public const string RunsSinceLevelUp = "RunsSinceLevelUp";
		/// <summary>
		/// level: date last played a run (login date)
		/// </summary>	
		public const string DateLastPlayed = "DateLastPlayed";
		/// <summary>
		/// level: days since can level up last
		/// </summary>	
		public const string ActualDaysSinceLevelUp = "ActualDaysSinceLevelUp";

		/// <summary>
		/// mtx: if the user has made their first iap purchase and which item it was
		/// </summary>
		public const string FirstPurchaseItem = "FirstPurchaseItem";
		/// <summary>
		/// mtx: the time of the first purchase
		/// </summary>
		public const string FirstPurchaseTime = "FirstPurchaseItem";
		/// <summary>
		/// mtx and others: if the user has cancelled a purchase, what was the prod id for this purchase
		/// </summary>
		public const string LastCancelledItem = "LastCancelledItem";
		/// <summary>
		/// From here on, each member's string matches its name, so the member name is also the
		/// stored key.
		/// </summary>
		public const string CurrentRatingState = "CurrentRatingState";
		public const string NewKaijuAvailable = "NewKaijuAvailable";
		public const string NewLockedKaijuAvailable = "NewLockedKaijuAvailable";

		// audio
		public const string BGMusicMute = "BGMusicMute";
		public const string SFXMute = "SFXMute";

		// fb
		public const string FacebookLoginState = "FacebookLoginState";	// dont need to save this
		public const string ShouldAutoFBLogin = "ShouldAutoFBLogin"; // handled separately
		public const string AccessTokenState = "AccessTokenState";	// don't need to save this
		public const string AccessToken = "AccessToken";				// don't need to save this

		// xurpas
		public const string XurpasRegGateHit = "XurpasRegGateHit";		// dont need to save this
		public const string XurpasSubscribedState = "XurpasSubscribedState";
		public const string UserMIN = "UserMIN";
		public const string PrizeTableVersion = "PrizeTableVersion";    // This also sets the database version for the local prize reference table, which should correspond to what the server has.
		public const string FacebookLikeState = "FacebookLikeState";	// local gate key for xurpas
		public const string HasLoggedIntoFacebook = "HasLoggedIntoFacebook";

		public const string FBid = "FBid";

		/// debug menu
		public const string EnableDebugDisplay = "EnableDebugDisplay";

		public const string GooglePlayAsk = "GooglePlayAsk";
		public const string GooglePlayIsLoggedIn = "GooglePlayIsLoggedIn";
		/// for the tutorial
		public const string RunReviveTutorialDone = "RunReviveTutorialDone";
		public const string RunMysteryBoxTuteDone = "RunMysteryBoxTuteDone";
		public const string InventoryMgrList = "InventoryMgrList";
		public const string InventorySelectedList = "InventorySelectedList";
		public const string HasRunDistanceMod = "HasRunDistanceMod";
		/// current fight
		public const string CurrentFightLevel = "CurrentFightLevel";
		
		public const string PlayerExperience = "PlayerExperience";
		public const string TargetExperience = "TargetExperience";
		public const string ConsecutiveLevelUp = "ConsecutiveLevelUp";
		public const string EnemiesKilledInLevel = "EnemiesKilledInLevel";
		public const string BufferedExperience = "BufferedExperience";
		public const string LatestRewardLevel = "LatestRewardLevel";

		public const string RobotPlayerHP = "RobotPlayerHP";
		public const string RobotPlayerDamage = "RobotPlayerDamage";

		public const string CiviliansEnabled = "CiviliansEnabled";
		public const string CurrentKaijuTarget = "CurrentKaijuTarget";

		public const string TutorialEndlessDone = "TutorialEndlessDone";

		public const string ClientVersion = "ClientVersion";	// We are saving this here so as to compare to the service client version. It is unused otherwise.
		public const string PrevVersionCoins = "PrevVersionCoins";
		public const string PrevVersionGems = "PrevVersionGems";
		
		/// <summary>
		/// SkinMgr.CurrentMinionSetName writes the assigned name here. Its getter draws from the
		/// in-memory equipped pool instead of reading this key back.
		/// </summary>
		public const string CurrentMinionSkin = "CurrentMinionSkin";	// this doesnt store the color. note.

		/// <summary>
		/// SkinMgr reads and writes both trail keys and falls back to "Default" when a key is
		/// unset. Setting the current trail first copies the outgoing trail into
		/// PreviousPlayerTrail.
		/// </summary>
		public const string CurrentPlayerTrail = "CurrentPlayerTrail";
		public const string PreviousPlayerTrail = "PreviousPlayerTrail";

		/// <summary>
		/// There is one key per SentaiSkinPref value. SkinMgr gives each its own fallback (RedSkin
		/// falls back to "RedDefault") and stores an empty name as that fallback.
		/// </summary>
		public const string RedSkin = "RedSkin";
		public const string BlueSkin = "BlueSkin";
		public const string PinkSkin = "PinkSkin";
		public const string GreenSkin = "GreenSkin";
		public const string YellowSkin = "YellowSkin";

		public const string CurrentPlayerSkin = "CurrentPlayerSkin";
		public const string PreviousPlayerSkin = "PreviousPlayerSkin";
		
		public const string YourScore = "YourScore";
		public const string OpponentScore = "OpponentScore";
		
		public const string MatchMeTimeLeft = "MatchMeTimeLeft";
		
		public const string PlayerName = "PlayerName";
		public const string OpponentName = "OpponentName";
		
		public const string CountdownText = "CountdownText";
		
		public const string TutorialPermaShield = "TutorialPermaShield";
		
		public const string ScreenshotsTaken = "ScreenshotsTaken";

		public const string RunLoadoutTutorialDone = "RunLoadoutTutorialDone";
	}
}
