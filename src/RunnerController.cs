/*
 * Runs the shared logic of a player runner: it counts distance, saves the high score at intervals,
 * and turns touch, mouse and key input into jump and attack button states. It also finds the
 * current level section with an upward raycast, times power-ups and applies run boosts, and sends
 * death and leave analytics. Each protected Update method advances one of these using
 * Time.deltaTime or the runner's position, and the virtual queries such as IsShielded, IsDead and
 * SupportLeftRightInput return fixed defaults here. Game events arrive through the notification
 * manager, whose listeners are added in OnEnable and removed in OnDisable; the runner posts its
 * own notices when the section or power-up changes. Init and StartRun set prevDistance to the
 * runner's current x, so metres are counted only from that point on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace LORVINEX
{

public class RunnerController : ALTBehaviour
{
    /// <summary>
    /// Capacity of the reused section raycast buffer; hits past this count in one cast are dropped.
    /// </summary>
    protected const int SECTION_RC_SIZE = 10;
	/// <summary>
	/// Speed returned by GetSpeedCurrent when its list is null or empty.
	/// </summary>
	private const float DEFAULT_SPEED = 4f;
    
    /// <summary>
    /// One step of a distance-to-speed table: once the runner is distance units past its start,
    /// speed applies. Serializable so lists of it can be edited in the Unity inspector.
    /// </summary>
    [System.Serializable]
    public class DistanceSpeed
    {
        public float distance = 0;
        public float speed = 0;
        public DistanceSpeed(float d, float s) { distance = d; speed = s; }
    }
    /// <summary>
    /// Per-button input state: Pressed lasts until the next press or repeat call moves it to
    /// Repeat, and Released is set on button up or when no input is seen.
    /// </summary>
    public enum ButtonState
    {
        Pressed = 0,
        Repeat,
        Released
    }
    
    /// <summary>
    /// Name of the active power-up, which is also the name of the child object that carries it; an
    /// empty string means no power-up is active.
    /// </summary>
    protected string powerUpName = string.Empty;
    /// <summary>
    /// Remaining power-up time, in seconds, at which UpdatePowerUp plays the fade sound. It is also
    /// passed to PowerUpController.Activate.
    /// </summary>
    public float powerupFadeStart = 3;

    /// <summary>
    /// Power-up duration used by SetShieldFromSky, before boost multipliers are applied.
    /// </summary>
    [SerializeField]
    protected float shieldFromSkyDuration = 2.5f;

    protected RunnerPlane plane;

    public AudioClip clipDeath;
    public AudioClip clipPowerUpEnd;
    public AudioClip clipPowerUpFade;
    public AudioClip clipFinishRun;
    public AudioClip clipRunLoop;

    /// <summary>
    /// Input state read by subclasses; it is written only through the Jump/Attack Button methods
    /// below.
    /// </summary>
    protected ButtonState jumpBtn = ButtonState.Released;
    protected ButtonState attackBtn = ButtonState.Released;

    public GameObject warningGO;
    protected float powerUpTime = 0;
    protected GameObject powerUpGo = null;
    [SerializeField]
    protected GameObject goPlayerSprite = null;
    [SerializeField]
    protected GameObject goTeleportFX = null;

    /// <summary>
    /// Name of the section left when the last section change was found.
    /// </summary>
    protected string sectionPrevious = string.Empty;
    protected string sectionCurrent = string.Empty;
    /// <summary>
    /// Countdown to the next section raycast; it starts at 1, so the first check runs after one
    /// second and later checks every 0.5 seconds.
    /// </summary>
    protected float sectionCheckInt = 1f;
    protected GameObject sectionCurrentGo = null;
    /// <summary>
    /// Preallocated so that RaycastNonAlloc creates no garbage on each check.
    /// </summary>
    protected RaycastHit2D[] sectionRCResult = new RaycastHit2D[SECTION_RC_SIZE];

    /// <summary>
    /// Seconds accumulated by UpdateTimeInUse; Init sets it back to 0.
    /// </summary>
    protected float timeInUse = 0;

    /// <summary>
    /// Last whole metre (truncated x) already counted by UpdateDistance.
    /// </summary>
    protected int prevDistance = 0;
    /// <summary>
    /// Number of one-metre steps counted since Init. Moving backward never lowers it.
    /// </summary>
    protected int totalTravelDistance = 0;
    /// <summary>
    /// Cached run state, filled lazily by GetGSRun.
    /// </summary>
    protected GSRun gsRun = null;

    /// <summary>
    /// Gate for UpdateHighScore, so the user data manager is asked to save the score only when this
    /// counter reports ready, not every frame.
    /// </summary>
    protected Counter highscoreInterval = new Counter(2f);

    /// <summary>
    /// Active boosts: AddBoost appends, UpdateBoosts drops finished ones, and the GetBoost* methods
    /// combine all entries.
    /// </summary>
    protected List<RunBoostLogic> boostSet = new List<RunBoostLogic>();

    /// <summary>
    /// Every listener added here has a matching RemoveListener in OnDisable. A new handler must go
    /// in both lists, or a disabled runner would still receive it.
    /// </summary>
    public virtual void OnEnable()
    {
        NotifyMgr nm = GetNotifyMgr();
        if (nm != null)
        {
            nm.AddListener(NotifyType.RunEnemyKillPlayer, OnEnemyKillPlayer);
            nm.AddListener(NotifyType.RunHazardKillPlayer, OnHazardKillPlayer);
            nm.AddListener(NotifyType.RunEndReached, OnEndReached);
            nm.AddListener(NotifyType.PauseGame, OnPauseGame);
            nm.AddListener(NotifyType.UnpauseGame, OnUnpauseGame);
            nm.AddListener(NotifyType.UIPauseQuit, OnUIPauseQuit);
            nm.AddListener(NotifyType.UIPauseRetry, OnUIPauseRetry);
			nm.AddListener(NotifyType.UIReviveExpired, OnUIReviveExpired);
            nm.AddListener(NotifyType.UISummaryContinue, OnUISummaryQuit);
            nm.AddListener(NotifyType.WarnPlayer, OnWarnPlayer);
            nm.AddListener(NotifyType.RunShieldKillEnemy, OnShieldKillEnemy);
            nm.AddListener(NotifyType.PowerUpCollect, OnPowerUpCollect);
        }
    }
    public virtual void OnDisable()
    {		
		NotifyMgr nm = GetNotifyMgr();
        if (nm != null)
        {
            nm.RemoveListener(NotifyType.RunEnemyKillPlayer, OnEnemyKillPlayer);
            nm.RemoveListener(NotifyType.RunHazardKillPlayer, OnHazardKillPlayer);
            nm.RemoveListener(NotifyType.RunEndReached, OnEndReached);
            nm.RemoveListener(NotifyType.PauseGame, OnPauseGame);
            nm.RemoveListener(NotifyType.UnpauseGame, OnUnpauseGame);
            nm.RemoveListener(NotifyType.UIPauseQuit, OnUIPauseQuit);
            nm.RemoveListener(NotifyType.UIPauseRetry, OnUIPauseRetry);
            nm.RemoveListener(NotifyType.UIReviveExpired, OnUIReviveExpired);
            nm.RemoveListener(NotifyType.UISummaryContinue, OnUISummaryQuit);
            nm.RemoveListener(NotifyType.WarnPlayer, OnWarnPlayer);
            nm.RemoveListener(NotifyType.RunShieldKillEnemy, OnShieldKillEnemy);
            nm.RemoveListener(NotifyType.PowerUpCollect, OnPowerUpCollect);
        }
    }

    protected void UpdateTimeInUse()
    {
        timeInUse += Time.deltaTime;
    }
    /// <summary>
    /// Posts one metre step for each whole unit gained since the last call. Example: prevDistance
    /// 10 and x 13.4 give three calls (storing 11, 12, 13) and then prevDistance 13. If x went
    /// backward, no step runs and prevDistance just drops to the new value.
    /// </summary>
    protected virtual void UpdateDistance()
    {
        int currentDistance = GetDistance();

        while (prevDistance < currentDistance)
        {
            NotifyRunOneMeter();
            prevDistance++;
        }

        prevDistance = currentDistance;
    }
    /// <summary>
    /// Once the interval counter is ready it is reset first, so a missing data manager or run state
    /// only skips this round. The endless flag of the current run is passed through to
    /// UpdateHighScore.
    /// </summary>
    protected virtual void UpdateHighScore()
    {
        highscoreInterval.Update(Time.deltaTime);
        if (highscoreInterval.IsReady() == false)
            return;

        highscoreInterval.Reset();
        if (GetUserDataMgr() == null)
            return;
        if (GetGSRun() == null)
            return;

        if (GetGSRun().IsEndless())
        {
            GetUserDataMgr().UpdateHighScore(true);
        }
        else
        {
            GetUserDataMgr().UpdateHighScore(false);
        }
    }
    /// <summary>
    /// When the pointer is over an NGUI object, gameplay input is ignored. Touches, when present,
    /// take priority and keyboard/mouse is read only with no active touch.
    /// </summary>
    protected virtual void UpdateInput()
    {
        if (UICamera.hoveredObject != null)
            return;

        if (IsRunStarted() == false)
            return;

        if (Input.touchCount > 0)
        {
            CheckTouchInput();
        }
        else
        {
            CheckKeyMouseInput();
        }
    }
	
	/// <summary>
	/// The notice must carry a "gameobject" anchor. The warning prefab is created at world x 0 and
	/// the anchor's y (z 0) and then parented to the anchor, so it keeps that world position and
	/// moves with the anchor afterwards.
	/// </summary>
	public virtual void OnWarnPlayer( Notify n )
	{
		if (n == null || n.data == null)
            return;
        if (n.data.ContainsKey("gameobject") == false)
            return;

		if (warningGO == null)
			return;

		GameObject warning_anchor = (GameObject)n.data["gameobject"];
		if (warning_anchor == null) return;
		
		GameObject go = Instantiate(warningGO, new Vector3(0, warning_anchor.transform.position.y), Quaternion.identity) as GameObject;
		go.transform.parent = warning_anchor.transform;
	}

    /// <summary>
    /// Tracks enemy deaths caused by the shield
    /// </summary>
    public virtual void OnShieldKillEnemy(Notify n)
    {
        // The runner's object name, with "Vehicle" and "Runner" removed, is joined with the stored
        // "CurrentKaijuTarget" string to label the killer. The cause is "Shield", and the kill is
        // tracked only when the notice names the enemy.
        if (n == null || n.data == null)
            return;

        string myName = gameObject.name.Replace("Vehicle", string.Empty);
        myName = myName.Replace("Runner", string.Empty);

        if (n.data.ContainsKey("enemyname"))
        {
			Enemy.TrackDeath((string)n.data["enemyname"], myName+"."+GameMgr.GetUDM().GetString("CurrentKaijuTarget", ""), "Shield");
        }
    }

    /// <summary>
    /// Reads at most the first two touches. Without left/right support, every one of them drives
    /// jump, so a later touch's phase can override the earlier one's. With support, the first touch
    /// on the left half is jump and the first on the right half is attack. A second left-half
    /// touch, or a touch exactly at mid-screen, is ignored.
    /// </summary>
    protected virtual void CheckTouchInput()
    {        
        if (Input.touchCount <= 0)
            return;

        bool jump = false;
        bool atk = false;

        for (int i = 0; i < Input.touchCount && i < 2; ++i)
        {
            Touch t = Input.GetTouch(i);            
            if ((jump == false && t.position.x < Screen.width * 0.5f) || SupportLeftRightInput() == false)
            {
                switch (t.phase)
                {
                    case TouchPhase.Began:
                        JumpButtonPressed();
                        break;
                    case TouchPhase.Moved:
                    case TouchPhase.Stationary:
                        JumpButtonRepeat();
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        JumpButtonReleased();
                        break;
                }
                jump = true;
            }
            else if (SupportLeftRightInput() && atk == false)
            {
                if (t.position.x > Screen.width * 0.5f)
                {
                    switch (t.phase)
                    {
                        case TouchPhase.Began:
                            AttackButtonPressed();
                            break;
                        case TouchPhase.Moved:
                        case TouchPhase.Stationary:
                            AttackButtonRepeat();
                            break;
                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:
                            AttackButtonReleased();
                            break;
                    }
                    atk = true;
                }
            }
        }
    }
    /// <summary>
    /// Mouse button 0 or the left arrow means jump, and mouse button 1 or the right arrow means
    /// attack. Within each button, down wins over held and held over up, so only one state call is
    /// made per button per frame.
    /// </summary>
    protected virtual void CheckKeyMouseInput()
    {
        bool jumpDown = Input.GetMouseButtonDown(0) || Input.GetKeyDown("left");
        bool jumpHeld = Input.GetMouseButton(0) || Input.GetKey("left");
        bool jumpUp = Input.GetMouseButtonUp(0) || Input.GetKeyUp("left");

        

        bool atkDown = Input.GetMouseButtonDown(1) || Input.GetKeyDown("right");
        bool atkHeld = Input.GetMouseButton(1) || Input.GetKey("right");
        bool atkUp = Input.GetMouseButtonUp(1) || Input.GetKeyUp("right");

        // With separate buttons, a frame with no jump or attack input leaves that button's state
        // unchanged.
        if (SupportLeftRightInput())
        {
            if (jumpDown)
            {
                JumpButtonPressed();
            }
            else if (jumpHeld)
            {
                JumpButtonRepeat();
            }
            else if (jumpUp)
            {
                JumpButtonReleased();
            }

            if (atkDown)
            {
                AttackButtonPressed();
            }
            else if (atkHeld)
            {
                AttackButtonRepeat();
            }
            else if (atkUp)
            {
                AttackButtonReleased();
            }
        }
        else if (jumpDown || atkDown)
        {
            JumpButtonPressed();
        }
        else if (jumpHeld || atkHeld)
        {
            JumpButtonRepeat();
        }
        else if (jumpUp || atkUp)
        {
            JumpButtonReleased();
        }
        else
        {
            JumpButtonReleased();
        }
    }

    /// <summary>
    /// The ray starts at the runner's position and goes up, so a section is detected through its
    /// collider above the runner. Trigger hits are switched on only for this cast, and the global
    /// setting is restored at the end.
    /// </summary>
    protected virtual void UpdateSection()
    {
        sectionCheckInt -= Time.deltaTime;
        if (sectionCheckInt > 0)
            return;
        sectionCheckInt = 0.5f;

        bool prevHitTrigger = Physics2D.raycastsHitTriggers;
        Physics2D.raycastsHitTriggers = true;

		// Fills at most SECTION_RC_SIZE (10) hits from the runner's position straight upward; hits
		// beyond that are not seen. The buffer is cleared first, so no hit of an earlier cast is
		// read again.
		System.Array.Clear(sectionRCResult, 0, sectionRCResult.Length);
		Physics2D.RaycastNonAlloc(transform.position, Vector2.up, sectionRCResult);		
		
		foreach (RaycastHit2D r in sectionRCResult)
		{
			// Unused buffer slots hold default hits, which test false and are skipped here.
			if (r == false) continue;
			if (r.collider == null) continue;
			if (r.collider.gameObject == null) continue;
			
			if (r.collider.gameObject.CompareTag("Section") == false) continue;
			string go_name = r.collider.gameObject.name;
			// A hit on the section already marked current causes no notice, so a section is
			// announced once on entry and not on every check.
			if (sectionCurrent == go_name) continue;

			// Found a NEW section

			sectionPrevious = string.Copy( sectionCurrent );
			// sectionPrevious was set from the old current name just above, before the new name
			// replaces it.
			sectionCurrent = go_name;
			sectionCurrentGo = r.collider.gameObject;

			// Notify that we moved

			Hashtable hashtable = new Hashtable();
			hashtable.Add("name", go_name);
			hashtable.Add("gameobject", sectionCurrentGo);
			// Listeners get the section name under "name" and its object under "gameobject".
			GetNotifyMgr().PostNotify(NotifyType.CurrentSectionChanged, this, hashtable);

			// If next section does not have tutorial text, hide current tutorial text
			SectionTutorialText r_sectionText = sectionCurrentGo.GetComponent<SectionTutorialText>();
			if (r_sectionText == null) 
			{	
				hashtable = new Hashtable();
				hashtable.Add("name", string.Empty );
				// An empty "name" in the tutorial-text notice clears the text shown.
				GetNotifyMgr().PostNotify(NotifyType.RunTutorialText, this, hashtable);
			}
		}

        Physics2D.raycastsHitTriggers = prevHitTrigger;
    }

    /// <summary>
    /// Called before prevDistance is incremented, so prevDistance + 1 is the metre just reached.
    /// </summary>
    protected virtual void NotifyRunOneMeter()
    {	
        ++totalTravelDistance;
        // The run's distance is the metre reached (the runner's x), which a revive does not reset.
        if (GetUserDataMgr() != null)
            GetUserDataMgr().SetInt(PrefsTypes.RunPlayerDistance, prevDistance + 1);
    }
    /// <summary>
    /// Removes finished boosts one at a time, restarting the scan after each removal because the
    /// list cannot change while it is being enumerated. The loop ends on a pass that finds no
    /// finished boost. found counts every element, null ones included, so it holds the list index
    /// of the boost to remove.
    /// </summary>
    protected virtual void UpdateBoosts()
    {
        bool completeBoost = true;

        while (completeBoost)
        {
            completeBoost = false;

            int found = -1;
            foreach (RunBoostLogic rbl in boostSet)
            {
                found++;

                if (rbl == null)
                    continue;
                if (rbl.IsDone() == false)
                    continue;

                completeBoost = true;
                break;
            }

            // Remove a complete boost from list
            if (completeBoost && found >= 0 && found < boostSet.Count)
            {
                boostSet.RemoveAt(found);
            }
        }
    }
    /// <summary>
    /// Returns the speed of the last table step whose distance the runner has passed, measured as x
    /// minus startPos.x. The entries are read as sorted by ascending distance. Example: steps
    /// (0,4), (100,6), (300,8) at 150 units give 6, and at 350 give 8 through the early check. A
    /// single entry applies at any distance.
    /// </summary>
    protected float GetSpeedCurrent(List<DistanceSpeed> speedTarget, Vector3 startPos)
    {
        if (speedTarget == null)
            return DEFAULT_SPEED;

        int last = speedTarget.Count;
        if (last <= 0)
            return DEFAULT_SPEED;
        if (last == 1)
            return speedTarget[0].speed;

        // Last entry is the MAX. If we hit that, everything else does not matter.
        float currDist = transform.position.x - startPos.x;
        if (speedTarget[last - 1].distance <= currDist)
        {
            return speedTarget[last - 1].speed;
        }

        // Start with initial
        float speedCurrent = speedTarget[0].speed;
        // The loop stops at the first step not yet reached. If the runner is before the first
        // step's distance, the first speed is kept.
        foreach (DistanceSpeed ds in speedTarget)
        {
            if (currDist >= ds.distance)
            {
                speedCurrent = ds.speed;
            }
            else
            {
                break;
            }
        }

        return speedCurrent;
    }

    public virtual string GetNamePrefix()
    {
        return "Runner";
    }
    /// <summary>
    /// The runner's object name with the prefix removed. An override of GetNamePrefix changes what
    /// is removed.
    /// </summary>
    public virtual string GetCharName()
    {
        string sName = gameObject.name;
        sName = sName.Replace(GetNamePrefix(), string.Empty);
        return sName;
    }
    /// <summary>
    /// Truncates x toward zero, e.g. 12.9 gives 12 and -0.5 gives 0. UpdateDistance and the
    /// analytics distance both use this value.
    /// </summary>
    public virtual int GetDistance()
    {
        return (int)transform.position.x;
    }
    public virtual Vector2 GetCurrentPosition()
    {
        return transform.position;
    }

    public virtual bool SupportLeftRightInput()
    {
        return false;
    }
    public virtual bool IsShielded()
    {
        return false;
    }
    public virtual bool IsDead()
    {
        return false;
    }
    public virtual bool IsDying()
    {
        return false;
    }
    public virtual void SetDying()
    {
    }
    public virtual bool IsStop()
    {
        return false;
    }
    public int GetTotalTravelDistance()
    {
        return totalTravelDistance;
    }

    public RunnerPlane GetRunnerPlane()
    {
        return this.plane;
    }

    /// <summary>
    /// Caches the run state only while the state manager reports the state named "run". Once
    /// cached, the same object is returned even after the state changes.
    /// </summary>
    protected GSRun GetGSRun()
    {
        if (gsRun == null)
        {
            GameStateMgr gsm = GameMgr.Instance.GetGameStateMgr();
            if (gsm != null && gsm.GetCurrentStateName() == "run")
            {
                gsRun = (GSRun)gsm.GetCurrentState();
            }
        }
        return gsRun;
    }
    public virtual bool IsCheatKeyHeld()
    {
        return Input.GetKey("space");
    }
    public virtual bool IsRunStarted()
    {
        return true;
    }
    protected float GetStateTimeElapsed()
    {
        GameStateMgr gsm = GetGameStateMgr();
        if (gsm == null)
            return 0f;
        return gsm.GetTimeElapsed();
    }
    protected float GetRunTimeElapsed()
    {
        if (GetGSRun() == null)
            return 0f;
        return GetGSRun().GetTimeInRun();
    }
    /// <summary>
    /// Clamps a zero or negative sky coin count from the run state to 0.
    /// </summary>
    private int GetTotalCoinsFromSky()
    {
        GSRun g = GetGSRun();
        if (g == null)
            return 0;
        if (g.GetCoinsFromSky() <= 0)
            return 0;
        return g.GetCoinsFromSky();
    }
    /// <summary>
    /// Name of the first CoinGroup object found under the current section, or "no_coins" when there
    /// is no section or no coin group.
    /// </summary>
    public string GetCurrCoinPrefab()
    {
        string sCoinPref = "no_coins";
        if (sectionCurrentGo == null)
            return sCoinPref;

        CoinGroup cg = sectionCurrentGo.GetComponentInChildren<CoinGroup>();
        if (cg != null)
        {
            sCoinPref = cg.gameObject.name;
        }
        return sCoinPref;
    }
    /// <summary>
    /// Room difficulty from the current section's DataSection, or 0 when there is no section or no
    /// such component.
    /// </summary>
    public float GetCurrSectionDifficulty()
    {
        if (sectionCurrentGo == null)
            return 0f;
        float diff = 0f;

        DataSection d = sectionCurrentGo.GetComponent<DataSection>();
        if (d != null)
        {
            diff = d.GetRoomDifficulty();
        }
        return diff;
    }
    /// <summary>
    /// Builds a new list of info for boosts that are not yet done, so callers can change it freely.
    /// </summary>
    public List<DataRunBoosts.Info> GetBoosts()
    {
        List<DataRunBoosts.Info> infoList = new List<DataRunBoosts.Info>();
        foreach (RunBoostLogic l in boostSet)
        {
            if (l.IsDone())
                continue;
            infoList.Add(l.GetInfo());
        }
        return infoList;
    }

    /// <summary>
    /// Initialize when instantaited from run intro
    /// </summary>
    public virtual void Init()
    {
        // Run-start reset. prevDistance is set to the spawn position so UpdateDistance does not
        // count the metres up to it. GetGSRun is called here to fill the cache early.
        timeInUse = 0;
        totalTravelDistance = 0;
        sectionPrevious = string.Empty;

        // Find

        if (goPlayerSprite == null)
        {
            goPlayerSprite = Util.Find(gameObject, "PlayerSprite");
        }

        prevDistance = GetDistance();
        ResetBoosts();
        GetGSRun();
    }
    /// <summary>
    /// Initialize when runner starts a playable run
    /// </summary>
    public virtual void StartRun()
    {
        // Rebases the counted distance on the current x and stores it, so a revived run continues
        // from there. Both buttons are released, so input from before the start does not count as
        // a press.
        prevDistance = GetDistance();
        // A revived run goes on from the distance reached.
        if (GetUserDataMgr() != null)
            GetUserDataMgr().SetInt(PrefsTypes.RunPlayerDistance, prevDistance);
        JumpButtonReleased();
        AttackButtonReleased();
    }
    /// <summary>
    /// Clears the power-up and stops the runner, then deactivates the object by name through Invoke
    /// after 0.1 seconds.
    /// </summary>
    public virtual void PreSwitchMode()
    {
        ResetPowerUp();
        SetStop();
        this.Invoke("DisableObject", 0.1f);
    }
    protected virtual void SetStop()
    {
    }
    protected void DisableObject()
    {
        this.gameObject.SetActive(false);
    }
    public virtual void ResetPowerUp()
    {
        ResetPowerUp(true);
    }
    /// <summary>
    /// Does nothing when no power-up is active. The old controller is deactivated first, but the
    /// fields are cleared and PowerUpChanged is posted only if a child object with the power-up's
    /// name is found. doIncludeDisabledObjs is passed to Util.Find.
    /// </summary>
    public virtual void ResetPowerUp(bool doIncludeDisabledObjs)
    {
        if (powerUpName == string.Empty)
            return;
        if (powerUpGo != null)
        {
            PowerUpController puc = powerUpGo.GetComponent<PowerUpController>();
            if (puc != null)
            {
                puc.Deactivate();
            }
        }

        GameObject prevPUGO = Util.Find(this.gameObject, powerUpName, doIncludeDisabledObjs);
        if (prevPUGO == null)
            return;
        AnimatorHelper animHelper = goPlayerSprite.GetComponent<AnimatorHelper>();
        if (animHelper != null)
        {
            animHelper.PowerUpRemoved(powerUpName);
        }
        Util.Log("ResetPowerUp " + powerUpName);
        powerUpName = string.Empty;
        powerUpTime = 0f;
        powerUpGo = null;
        NotifyPowerUpChanged();
    }
    public virtual void SetPowerUp(string p, float duration)
    {
        SetPowerUp(p, duration, true);
    }
    public void SetShieldFromSky()
    {
        SetPowerUp("Shield", shieldFromSkyDuration, true);
    }
    /// <summary>
    /// A negative duration becomes 9999 seconds. Collecting the active power-up again only restarts
    /// its time (scaled by the boost multiplier), without calling Activate again. A different
    /// power-up replaces the current one only if a child object with its name exists. Example:
    /// duration 10 with boosts 1.5 and 2 runs for 30 seconds.
    /// </summary>
    public virtual void SetPowerUp(string p, float duration, bool doIncludeDisabledObjs)
    {		
        if (duration <0) duration = 9999;

		// If we already have the power-up, just reset its time
		
        if (p == powerUpName)
        {
            powerUpTime = duration * GetBoostPowerUpTimeMult();
            AnimatorHelper animHelperSame = goPlayerSprite.GetComponent<AnimatorHelper>();
            if (animHelperSame != null)
            {
                animHelperSame.PowerUpAdded(powerUpName);
            }
            NotifyPowerUpChanged();
            return;
        }
        // The old power-up is cleared before the new child is looked up, so if the lookup fails
        // the runner ends up with none.
        ResetPowerUp();

        Util.Log("SetPowerUp "+p);

        // Find New

        GameObject newPUGO = Util.Find(this.gameObject, p, doIncludeDisabledObjs);
        if (newPUGO == null)
            return;

        // Boosts increase powerup time
        duration *= GetBoostPowerUpTimeMult();

        // Set New PowerUp
		
        PowerUpController puc = newPUGO.GetComponent<PowerUpController>();
        if (puc != null)
        {
            puc.Activate(duration, powerupFadeStart);
        }
        powerUpName = p;
        powerUpTime = duration;
        powerUpGo = newPUGO;

        AnimatorHelper animHelperAdded = goPlayerSprite.GetComponent<AnimatorHelper>();
        if (animHelperAdded != null)
        {
            animHelperAdded.PowerUpAdded(powerUpName);
        }
        NotifyPowerUpChanged();
    }
    /// <summary>
    /// Posts the power-up name and remaining seconds. After a reset these are an empty name and 0.
    /// </summary>
    protected virtual void NotifyPowerUpChanged()
    {		
		Hashtable hashtable = new Hashtable();
		hashtable.Add("name", powerUpName);
		hashtable.Add("duration", powerUpTime);
		NotifyMgr nm = GetNotifyMgr ();
	    if (nm != null)
	    {
            nm.PostNotify(NotifyType.PowerUpChanged, this, hashtable);
	    }
    }
    /// <summary>
    /// Counts the power-up down, with its fade and end sounds, and clears it at 0.
    /// </summary>
    protected void UpdatePowerUp()
    {
        // The fade sound plays once, on the frame the time crosses powerupFadeStart from above.
        // Example: with a fade start of 3, going from 3.01 to 2.99 plays it, while a power-up
        // given only 2 seconds never plays it. When the time reaches 0 or below, the end sound
        // plays and the power-up is cleared.
        if (powerUpName == string.Empty)
            return;
        float prev = powerUpTime;
        powerUpTime -= Time.deltaTime;
        PowerUpController puc = powerUpGo.GetComponent<PowerUpController>();
        if (puc != null)
            puc.UpdateTime(powerUpTime);
        if (prev > powerupFadeStart && powerUpTime <= powerupFadeStart)
            GetAudioMgr().PlaySFX(clipPowerUpFade);
        if (powerUpTime > 0)
            return;
        GetAudioMgr().PlaySFX(clipPowerUpEnd);
        ResetPowerUp();
    }
    /// <summary>
    /// The notice must carry a string "name" and a boxed float "duration"; the casts throw on other
    /// types.
    /// </summary>
    void OnPowerUpCollect(Notify n)
    {
        SetPowerUp((string)n.data["name"], (float)n.data["duration"]);
    }
    /// <summary>
    /// RunBoostLogic.Create may return null, and then nothing is added.
    /// </summary>
    public virtual void AddBoost(DataRunBoosts.Info info)
    {
        RunBoostLogic l = RunBoostLogic.Create(info);
        if (l != null)
        {
            Util.Log("Added boost " + info.GetLocName());
            boostSet.Add(l);
        }
    }
    protected virtual void ResetBoosts()
    {
        boostSet.Clear();
    }
    /// <summary>
    /// Head-start distances add up, so an empty set gives 0.
    /// </summary>
    public float GetBoostHeadStartDist()
    {
        float f = 0f;
        foreach (RunBoostLogic rbl in boostSet)
        {
            f += rbl.GetHeadStartDist();
        }
        return f;
    }
    /// <summary>
    /// Boost multipliers multiply together, so an empty set gives 1 and boosts of 1.5 and 2 give 3.
    /// </summary>
    public float GetBoostPowerUpDistMult()
    {
        float mult = 1f;
        foreach (RunBoostLogic rbl in boostSet)
        {
            mult *= rbl.GetPowerUpDistMult();
        }
        return mult;
    }
    public float GetBoostPowerUpTimeMult()
    {
        float mult = 1f;
        foreach (RunBoostLogic rbl in boostSet)
        {
            mult *= rbl.GetPowerUpTimeMult();
        }
        return mult;
    }
    /// <summary>
    /// A second press call while still Pressed moves the state to Repeat, so holding input is not
    /// read as repeated presses. A press after Repeat or Released sets Pressed.
    /// </summary>
    public virtual void JumpButtonPressed()
    {		
        if (jumpBtn == ButtonState.Pressed)
        {
            jumpBtn = ButtonState.Repeat;
        }
        else
        {
            jumpBtn = ButtonState.Pressed;
        }
    }
    public virtual void JumpButtonRepeat()
    {
        if (jumpBtn == ButtonState.Pressed)
        {
            jumpBtn = ButtonState.Repeat;
        }
    }
    public virtual void JumpButtonReleased()
    {
        jumpBtn = ButtonState.Released;
    }
    /// <summary>
    /// Unlike jump, an attack press always sets Pressed, even when the state was already Pressed.
    /// </summary>
    public virtual void AttackButtonPressed()
    {
        attackBtn = ButtonState.Pressed;
    }
    public virtual void AttackButtonRepeat()
    {
        if (attackBtn == ButtonState.Pressed)
        {
            attackBtn = ButtonState.Repeat;
        }
    }
    public virtual void AttackButtonReleased()
    {
        attackBtn = ButtonState.Released;
    }

    /// <summary>
    /// Adds the common fields to the analytics event between EventDataBegin and EventDataEnd.
    /// "currentprefab" joins the section name, the coin group name and the difficulty with
    /// semicolons.
    /// </summary>
    protected void AddCommonEventPayload()
    {
        UserDataMgr udm = GameMgr.GetUDM();
        if (udm == null)
            return;
        int nPlayerLevel = udm.GetPlayerLevel();
        float fTotalPlayerTime = GetRunTimeElapsed();
        Analytics.EventAddData("distancetravelled", GetDistance().ToString());
        Analytics.EventAddData("totaltimeinlevel", fTotalPlayerTime.ToString());
        Analytics.EventAddData("playerlevel", nPlayerLevel.ToString());
        Analytics.EventAddData("currentprefab", sectionCurrent + ";" + GetCurrCoinPrefab() + ";" + GetCurrSectionDifficulty().ToString());
    }
    protected void AddRunStatsPayload()
    {
        UserDataMgr udm = GameMgr.GetUDM();
        if (udm == null)
            return;
        int nTotalCoinsFromSky = GetTotalCoinsFromSky();
        // Ground coins are the stored current coins minus sky coins, e.g. 50 and 12 give 38.
        int nCoinsFromGround = udm.GetInt("CurrentCoins", 0) - nTotalCoinsFromSky;
        int nEnemiesKilled = udm.GetInt("CurrentEnemyKill", 0);
        Analytics.EventAddData("coinsfromsky", nTotalCoinsFromSky.ToString());
        Analytics.EventAddData("coinsfromground", nCoinsFromGround.ToString());
        Analytics.EventAddData("enemieskilled", nEnemiesKilled.ToString());
    }
    
    /// <summary>
    /// Event name is "run.&lt;char and level&gt;.death.&lt;cause&gt;"; an empty cause leaves the
    /// name ending in "death.".
    /// </summary>
    public virtual void TrackRunDeath(string cause)
    {
        if (GetUserDataMgr() == null)
            return;
        string sEventName = string.Format("run.{0}.death.{1}", GetUserDataMgr().GetCurrCharAndLevel(), cause );
        Analytics.EventDataBegin();
        Analytics.EventSetName(sEventName);
        AddCommonEventPayload();                        // Distance/time travelled as well as player level and current prefab of section
        Analytics.EventDataEnd();
    }
    private void TrackLeaveEvent(string e)
    {
        string sEventName = string.Format("run.{0}.map.{1}", GetUserDataMgr().GetCurrCharAndLevel(), e );
        Analytics.EventDataBegin();
        Analytics.EventSetName(sEventName);
        AddCommonEventPayload();						// Distance/time travelled as well as player level and current prefab of section
        AddRunStatsPayload();							// Total coins/running coins/enemies killed
        Analytics.EventDataEnd();
    }

    /// <summary>
    /// No death while already dead or dying, while the cheat key is held, or while on the sky
    /// plane. A shielded runner dies only when the notice sets "invulnerable" to true, and the
    /// killer's "name" becomes the tracked cause.
    /// </summary>
    public virtual void OnEnemyKillPlayer(Notify n)
    {
        if (IsDead())
            return;
        if (IsDying())
            return;
        if (this.IsCheatKeyHeld())
            return;
        if (plane == RunnerPlane.Sky)
            return;
        if (n == null || n.data == null )
            return;
        if (IsShielded())
        {
            if (n.data.ContainsKey("invulnerable") == false)
                return;
            bool invul = (bool)n.data["invulnerable"];
            if (invul == false)
                return;
        }

        Util.Log(GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);
        SetDying();

        string name = string.Empty;
        if (n.data.ContainsKey("name"))
        {
            name = (string)n.data["name"];
        }
        TrackRunDeath(name);
    }
    /// <summary>
    /// Unlike enemy kills, any shield blocks every hazard, and a notice without data still kills,
    /// with an empty cause.
    /// </summary>
    public virtual void OnHazardKillPlayer(Notify n)
    {
        if (IsDead())
            return;
        if (IsDying())
            return;
        if (IsShielded())
            return;
        if (this.IsCheatKeyHeld())
            return;
        if (plane == RunnerPlane.Sky)
            return;

        Util.Log(GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);
        SetDying();

        string name = string.Empty;
        if (n != null && n.data != null && n.data.ContainsKey("name"))
        {
            name = (string)n.data["name"];
        }
        TrackRunDeath(name);
    }
    public virtual void OnPauseGame(Notify n)
    {
    }
    public virtual void OnUnpauseGame(Notify n)
    {
    }
	public virtual void OnUIReviveExpired( Notify n )
	{
	}
    /// <summary>
    /// Zeroes the runner's 2D rigidbody velocity and clears any power-up when the run's end is
    /// reached.
    /// </summary>
    public virtual void OnEndReached( Notify n )
    {
		rigidbody2D.velocity = Vector2.zero;
        GetAudioMgr().PlaySFX(clipFinishRun);
		ResetPowerUp();
    }
    /// <summary>
    /// Sends the "retry.norevive" event only when "reviveexpired" is present and true; a retry with
    /// a revive still open sends nothing.
    /// </summary>
    public virtual void OnUIPauseRetry(Notify n)
    {
        if (n == null || n.data == null)
            return;
        if (n.data.ContainsKey("reviveexpired") == false)
            return;

        bool expired = (bool)n.data["reviveexpired"];
        string s = string.Empty;
        if (expired)
        {
            s = "run." + GetUserDataMgr().GetCurrCharAndLevel() + ".retry.norevive";
        }
        else
        {
            return;
        }

        Analytics.EventDataBegin();
        Analytics.EventSetName(s);
        AddCommonEventPayload();						// Distance/time travelled as well as player level and current prefab of section
        AddRunStatsPayload();							// Total coins/running coins/enemies killed
        Analytics.EventDataEnd();
    }
    public virtual void OnUIPauseQuit(Notify n)
    {
        ResetPowerUp();
    }
    /// <summary>
    /// Registered for UISummaryContinue. It clears the power-up and sends the "map.norevive" leave
    /// event with the run stats.
    /// </summary>
    public virtual void OnUISummaryQuit(Notify n)
    {
        ResetPowerUp();
        TrackLeaveEvent("norevive");
    }
}
}
