namespace LORVINEX
{
	public enum Mode {
		Null
			,Run
			,Vehicle
			,Robot
	}
	
	/// <summary>
	/// Codes are grouped by range (1000s run, 2000s vehicle, 3000s robot, 4000+ shared). Any
	/// serialized NotifyType, such as AchievementCondition.notify, is stored as its number, so
	/// existing values must not change. Put new codes in unused gaps, as 1109 and 3061 were, and
	/// keep every value unique, because two names sharing a number cannot be told apart at runtime.
	/// </summary>
	public enum NotifyType
	{
		/// <summary>
		/// Zero is what an unset NotifyType field holds, so it must not stand for a real event.
		/// </summary>
		Null = 0
		
		//Global
			,CurrentSectionChanged     = 10
			,LoadUpdateProgress        = 20
			,LoadFinished              = 30
			,SplashFinished            = 31
			
			,UIHideStart               = 40
			,UIHideFinished            = 50
			
			,UIShowStart               = 60
			,UIShowFinished            = 70
			
			,UIComicsClicked           = 80
			,UIRobotSummaryClicked     = 90
			,UITapToStart              = 100
			,UIPauseRetry              = 110
			,UIPauseQuit               = 120
			,UISummaryContinue         = 130
			,UIReviveExpired           = 140
			,UIRobotSwipeDone 		   = 150

			,RunSentaiLoaded           = 998
			,RunSentaiSelected         = 999
			,RunEnter                  = 1000
			,RunExit                   = 1001
			,RunInitState              = 1002
			,RunGenerateFinished       = 1010

			,RunPlayerStartRun         = 1020
			,RunPlayerJump             = 1030
			,RunPlayerDoubleJump       = 1031
			,RunPlayerFirstJump        = 1032
			,RunPlayerLand             = 1040
			,RunPlayerDying            = 1050
			,RunPlayerDead             = 1060

			,RunPlayerPowerupFade      = 1070
			,RunPlayerPowerupEnd       = 1080

			,RunPlayerJumpOverEnemy    = 1100
			,RunShieldKillEnemy        = 1109
			,RunSwordKillEnemy         = 1110
			,RunSwordSlash             = 1111
			,RunEndReached             = 1120
			,RunCelebrateFinished      = 1130
			,RunEnemyKillPlayer        = 1140

			,RunHazardKillPlayer       = 1150
			,RunPitKillPlayer          = 1151
			,RunPitJumpOver            = 1152
			,RunTutorialText           = 1160
			,RunNewCoinRecord          = 1161
			,RunNewDistanceRecord      = 1162
			,RunProcSectionsDone       = 1170
			,RunPlayerChanged          = 1180
			,RunCollectItem            = 1190
			,RunCollectCoin            = 1191
			,RunCameraMoved 		   = 1200
			,RunTogglePlane   		   = 1210
			,RunGroundOneMeter 		   = 1211
			,RunSkyOneMeter 		   = 1212
			,RunEnemyDied			   = 1213
			,RunAnyOneMeter			   = 1214
			,RunDistanceReached		   = 1215
			

			,PlayerRevive              = 1220
			,PowerUpCollect            = 1230
			,PowerUpChanged            = 1240

			,PauseGame				   = 1250
			,UnpauseGame			   = 1260
			,VehicleEnter              = 2000
			,VehicleGenerateFinished   = 2010
			,VehicleEndReached         = 2020
			,VehicleCelebrateFinished  = 2030
			,VehicleEnemyKillPlayer    = 2040
			,VehiclePlayerStartRun     = 2050
			,VehiclePlayerDying        = 2060
			,VehiclePlayerDead         = 2070
			,VehicleLaserHitEnemy      = 2080
			,VehicleLaserHitPlayer     = 2090

			,RobotEnter                = 3010
			,RobotGenerateFinished     = 3020

			,RobotCooldownUpdate 	   = 3030
			,RobotPauseCooldown 	   = 3040
			,RobotResumeCooldown 	   = 3050
			,RobotAttackSelected 	   = 3060

			,RobotAttacksShown		   = 3061	// Event after showing the attack panels

			,RobotDoDamage 	   		   = 3070
			,RobotPlayerWin            = 3080
			,RobotKaijuWin             = 3090

			,RobotAttackStart		   = 3100	// Game event for the start of attack animation playing
			,RobotAttackDone		   = 3110	// Game event for the end of attack animation playing
			
			,RobotFighterHit		   = 3120   // Game event for hitting a target

			,RobotFighterShowTargets   = 3130
			,RobotRocketHit			   = 3140

			,RobotHUDTextMsg		   = 3150
			,RobotDashForward		   = 3160
			,RobotDashBack			   = 3170
			,RobotStopFight			   = 3179
			,RobotStartFight		   = 3180   // Game event for starting the battle (from browsing during fight)
			,RobotLoadoutDone          = 3181   //Loadout scene event for indicate final loadout phase
			,RobotLoadoutAssign	       = 3182	//Assignation of robot attack card
			,RobotLoadoutClick         = 3183   //Click on a fused robot card
			,RobotPlayerIdle		   = 3184	//Player ninjai idle animation
			,RobotKaijuIdle			   = 3185	//Kuajiu idle animation

			// Fighing System
			,AddEffectOverTime         = 3190
			,HitpointsDepleted         = 3200
			
			,FollowShapeDone           = 3210
			,FollowShapeSuccess        = 3211
			,FollowShapeFail           = 3212
			
			,ProjectileTweenDone       = 3220
			
			,GrenadeTweenDone          = 3225
			
			,TimingCircleSetDone       = 3230
			,TimingCircleDone          = 3240
			,TimingCircleShow		   = 3250
			
			// Shared Events
			,AnimationDone             = 4000  // When all AnimationEvents are complete
			
			,HUDTextMsg                = 4010
			
			,PlayerPrefsReset          = 5000
			,AchievementComplete       = 5010
			,PlayerLevelUp             = 5020
			,PurchaseSuccess           = 5030
			,PurchaseFail              = 5040
			,RunPitKillEnemy           = 5050
			,UpdateGoals               = 5060

			// Resources related events
			,CoinEarned                = 6000
			,RunPlayCountUpdate        = 6010

			// Tutorials related events
			,RunGroundTutorialDone     = 6030
			,RunVehicleTutorialDone    = 6040

			// Rating
			,WarnPlayer		   		   = 6050
			,ChargeAttackDone		   = 6060
			,ChargeAttack			   = 6070
			,DismissRatingPrompt	   = 6080

			//FB Connection
			,FBConnectStatusChange     = 6090
			
			// new Campaign related events
			,PreRunProgress			   = 8000
			,RunLoadoutDone			   = 8100   //Loadout scene event for indicate final loadout phase
			,RunBoostConsumed		   = 8110	//Loadout scene event for consumption of a boost
			,RunBoostPurchased		   = 8115	//Purchased booster, updated run load-out before first run

			,RunHeadStartBegin         = 8120
			,RunHeadStartEnd           = 8130

			,RunBoulderJumpOver        = 8140
			,RunFlyCheat               = 8150

			,StoreBuySuccess		   = 8160
			,RobotBoostLoadoutDone	   = 8170

			,NewKaijuAlertShown        = 8180
			,GlobeSpinFinish		   = 8190 // When globe is finished spinning from a randomized starting location to the spot hit the teleport button
			,GlobeSpinToSilverCity     = 8195 // Globe special spin to silvercity after the player won the loads of gems bundle
			,UIRobotSwipeShow	       = 8200
			// Collection window - Items
			,ItemUnlocked              = 9000
			,ItemSelected              = 9010
			// Collection window - Hero
			,HeroUpdated               = 9100
			// Collection window - Comics
			,ComicSelected             = 9110
			//Robot Attack Card Selected
			,RobotAttackCardSelected   = 9120
			//LevelUp
			,LevelRewardGain           =9130
			//MysteryBox closed
			,UIMysteryBoxClose	       =9140
			,RunRobotTransitionDone    =9150

			//If a run boost runs out
			,PowerUpExpired            =9160

			//UnAuthenticated FB User when Login in from Summary screen
			,LoginFromSummary		= 9170

			//Game Even after close the player has selected a run boost
			,RunBoostSelect 		= 9180

			//Closing Level Up UI
			,LevelUpRewardUIClosed  = 9190

			//UI Store Robot
			,TutorialStoreOpen      = 9200

			//UI Robot Tutorial
			,KaijuFightButtonClicked= 9210

			//UI Run Tutorial
			,TutorialPermaShield    = 9220

			//Screen shot share success
			,ScreenshotShareSuccess = 9230

			//OnBackKeyDown
			,BackButtonDown = 9240

			,VehicleDamage = 9250
			
			,DestroyInvulnerable = 9260
	}

	/// <summary>
	/// This order differs from RobotAttackColor: Blue is 1 here but Pink is 1 there. Casting one
	/// enum to the other swaps those colours.
	/// </summary>
	public enum SentaiSkinPref
	{
		RedSkin = 0
		,BlueSkin
		,PinkSkin
		,GreenSkin
		,YellowSkin
	}

	/// <summary>
	/// RobotAttackTypeC comes last, so its value (9) counts the entries before it, Null included.
	/// New types belong above it.
	/// </summary>
	public enum RobotAttackType	{
		Null = 0
			,Punch
			,Rocket
			,Sword
			,Heal
			,Shield
			,Counter
			,Bazooka
			,Grenade
		,RobotAttackTypeC
	}
	
	/// <summary>
	/// RobotAttackColorC is 5, the number of real colours before it.
	/// </summary>
	public enum RobotAttackColor	{
		Red = 0
		,Pink
		,Blue
		,Green
		,Yellow
		,RobotAttackColorC
	}
	
	/// <summary>
	/// RobotAnimC is 10, one past Heal, so anything added goes above it.
	/// </summary>
	public enum RobotAnimType		{
		Null = 0
		,Idle
		,Hurt
		,Death
		,Dead
		,Punch
		,Rocket
		,Sword
		,Shield
		,Heal
		,RobotAnimC
	}

	/// <summary>
	/// Count is 2, the number of planes, and is not a plane itself.
	/// </summary>
	public enum RunnerPlane {Ground,Sky,Count}
	
	public delegate void VoidDelegate();

	// Delegate for state events
	public delegate void FSMStateEventDg();
	// Delegate for state transitions
	public delegate bool FSMTransitionDg();

	public enum AchievementState
	{
		None      = 0
		,Started
		,Completed
	}

	public enum AchievementCondType
	{
		Start = 0
		,Track
		,Reset
	}

	/// <summary>
	/// Unity serializes public fields by name, so renaming one loses values already saved in
	/// assets. An unset count is 0 and unset strings are null.
	/// </summary>
	[System.Serializable]
	public struct AchievementCondition
	{
		public NotifyType        notify;
		public AchievementCondType     type;
		public string            	   param;
		public string			   valString;
		public int               	   count;
	}

	/// <summary>
	/// Setting RunTheme to 5 skips 4, so the numbers run RunData=1, RunSection=2, RunChar=3,
	/// RunTheme=5, RobotData=6, RobotChar=7, RobotTheme=8.
	/// </summary>
	public enum ResourcesType
	{
		Default = 0
		,RunData
			,RunSection
			,RunChar
			,RunTheme = 5
			,RobotData
			,RobotChar
			,RobotTheme
	}
	
	public enum WorldCity
	{
		/// <summary>
		/// None takes 0, so an unset WorldCity is no city.
		/// </summary>
		None 
			,Beach
			,DustyDunes
			,FrostValley
			,LavaLands
			,SilverCity
			,Technopolis
			,GreatJungle
			,WallOfOrient

	}
	public static class StringConstants {

		public const string ItemVehicle = "ItemVehicle";
		public const string ItemMysteryBox = "ItemMysteryBox";
		public const string ItemVMMysteryBox = "ItemVMMysteryBox";
		public const string ItemCoinDoubler = "com.altitude.lorvinex.coindoubler";
		public const string StringUIMainMenu 		 = "UIMainMenu";
		public const string StringUIWorldMap 		 = "UIWorldMap";
		public const string StringUISettings 		 = "UISettings";
		public const string StringUIStoreCoins = "UIStoreCoins";

		// Mystery box
		public const string StringLanteviaUIMysteryBoxHeading = "Congratulations! You just won something special!";
		public const string StringLanteviaUIMysteryBoxDescription1 = "You'll receive a text from 5555.\nEnjoy!";

		/// <summary>
		/// A bracketed six-digit hex code sets the text colour and [-] returns to the previous one.
		/// Every opening tag needs a matching [-].
		/// </summary>
		public const string StringLanteviaUIMysteryBoxDescription2 = @"[000000]Claiming of your prize is still subject for verification per the[-] [000099]Terms and conditions[-][000000]. Screenshots are not considered as proof of winning.[-]";
		/// <summary>
		/// The @ form keeps the brackets and text literal, with no escapes.
		/// </summary>
		public const string StringUIMysteryBoxDescription2		 = @"[000000]Keep running to earn more rewards![-]";
		/// <summary>
		/// This is a "Category/Term" path into the localization data, not display text.
		/// </summary>
		public const string StringLocUIMysteryBoxDescription2 =  @"UIMysteryBox/MBox_WonSubtitle";

		public const string URLTCMysteryBox = "http://promo.example/LORVINEX/termsandconditions.html";
		public const string URLTCRegistration = "http://promo.example/LORVINEX/termsandconditions.html";
		public const string URLPrizesList = "http://promo.example/LORVINEX/prize.html";
		public const string URLWinnersList = "http://promo.example/LORVINEX/winners.html";

		/// <summary>
		/// These are the literal tokens found inside localized text. They use the same {n} syntax
		/// as string.Format, so a term holding them is consumed if it is passed to Format.
		/// </summary>
		public const string LocParam0 = "{0}";
		public const string LocParam1 = "{1}";
		public const string LocParam2 = "{2}";
		public const string LocParam3 = "{3}";
		public const string LocParam4 = "{4}";
		public const string LocParam5 = "{5}";

		/// <summary>
		/// Each Loc key is a "Category/Term" path. It must match the term name exactly, because a
		/// lookup that misses does not find the text.
		/// </summary>
		public const string LocRobotCooldown = "UIRobot/Attack_Cooldown";
		public const string LocRobotDamage = "UIRobot/Attack_Damage";
		public const string LocRobotHeal = "UIRobot/Attack_Heal";
		public const string LocRobotInterrupt = "UIStoreRobot/Skill_Counter_Desc";
		public const string LocRobotReducedDmg = "UIRobot/Reduced_Damage";
		public const string LocRunPerfect = "UIRun/Perfect";

		public const string LocGooglePlayLogin = "Do you want to connect to Google Play?";
		
		//Event Name for Logging
		public const string LogEvtDailySub = "daily_sub";
		public const string LogEvtIAP = "iap";
		public const string LogEvtRunRev = "run_rev";
		public const string LogEvtRobRev = "rob_rev";
		public const string LogEvtRunBoost = "run_boost";
		public const string LogEvtRobBoost = "rob_boost";
		public const string LogEvtConvert = "convert";
		public const string LogEvtCheat = "cheat";
		public const string LogEvtMbox = "mbox";
		public const string LogEvtFB = "fb";
		public const string LogEvtEnemy = "enemy";
		public const string LogEvtDailyReward = "dreward";
		public const string LogEvtItem = "item";

		//General statics
		public const string RobotStateName = "robot";
		public const string RunStateName = "run";
		public const string RunnerPrefix = "Runner";
		/// <summary>
		/// The colour defaults put the colour name in front of "Default", e.g. "RedDefault".
		/// </summary>
		public const string SkinNameDefault = "Default";
		public const string SkinRedDefault = "RedDefault";
		public const string SkinBlueDefault = "BlueDefault";
		public const string SkinPinkDefault = "PinkDefault";
		public const string SkinGreenDefault = "GreenDefault";
		public const string SkinYellowDefault = "YellowDefault";
	}

	public enum PrizeType { None, Physical, Gems, Coins, Item}

	public enum Team {
		Player,
		Enemy
	}

	public enum RateState { None, Rated, SentFeedback, ShowOnWorldMap, Stop }
		
	public enum SkinType { PlayerSkin, MinionSkin, Trail }

	public enum TimingResult {
		/// <summary>
		/// Null is the default value, so a result that was never set does not count as a real
		/// timing.
		/// </summary>
		Null           // null, does not belong to any attack
		, Early        // too early
		, Perfect      // perfect stop
		, Late         // too late
		, Miss         // whiffed the stop
	};

	public enum Config {
		Dev
		,Lantevia
	}

	/// <summary>
	/// The member names are lowercase, so ToString() returns "locked", "fight" and "fastUnlock".
	/// </summary>
	public enum KaijuSelectMode
	{
		locked    = 0
		,fight
		,fastUnlock
	}

}

namespace NativeDialogModes
{
	public enum eModes
	{
		  /// <summary>
		  /// The second mode takes the value 1.
		  /// </summary>
		  WEBVIEW_DIALOG_MODE	= 0
		, FAST_APP_SWITCH_SHARE_DIALOG 
	}	
}

namespace HTTP
{
	public delegate void ContentsChangedDelegate();

	public enum RequestState
	{
		/// <summary>
		/// Waiting is 0, so a request whose state was never set reads as Waiting.
		/// </summary>
		Waiting = 0
		,Reading
		,Done
	}
}

namespace SimpleJSON
{
	/// <summary>
	/// Tags start at 1, so a zero byte is not a valid tag. They are written as numbers into binary
	/// JSON data, so renumbering one makes previously written data unreadable.
	/// </summary>
	public enum JSONBinaryTag
	{
		Array = 1,
		Class = 2,
		Value = 3,
		IntValue = 4,
		DoubleValue = 5,
		BoolValue = 6,
		FloatValue = 7,
	}
}

namespace I2.Loc
{
	 public enum eSpreadsheetUpdateMode
	{
		None,
		Replace,		//-- Erase the selected Spreadsheet and Replace it with what is in Google (join categories)
		Merge,			//-- Erase the terms that are in Google and Insert the new ones (do not touch terms not in Google)
		AddNewTerms		//-- Insert the new terms in google that are not in InputSource
	}

	/// <summary>
	/// Any term type saved in assets is stored by number, so new kinds belong at the end.
	/// </summary>
	public enum eTermType
	{
		Text,
		Font,
		Texture,
		AudioClip,
		GameObject,
		Sprite,
		UIAtlas,
		UIFont,
		Object,
	}
}
