/*
 * Drives a slider showing run distance against a target distance. On enable it chooses campaign or
 * endless layout from the current game state. Campaign shows the current level's kaiju sprite, or
 * a default one on level 0 and below, and re-reads the target from RunLevelTargetDistance each
 * frame. Endless shows the player's own high-score portrait and uses its score as the target.
 * Update reads RunPlayerDistance, posts RunDistanceReached once in campaign when the target is
 * met, and in endless switches to a new-high-score burst; ResetValue, run on disable and on
 * RunInitState, clears the per-run state.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX
{
public class UIKaijuBar : ALTBehaviour {
    [Header("Campaign Mode")]
    public GameObject campaignParentObj;
    public UISprite kaijuSprite;
    [Tooltip("Is needed mostly for positioning purposes")]
    public UISprite kaijuSpriteShadow;
    [Tooltip("Must be manually set; prefer Generic_BG for chibi ones")]
    public UIAtlas kaijuSpriteAtlas;
    [Tooltip("Name of the default/FTUE sprite")]
    public string defaultSpriteName;
    [Header("Endless Mode")]
    public GameObject endlessParentObj;
    public GameObject portraitParentObj;
    public UISprite endlessPortrait;
    public UILabel endlessNameLabel;
    public GameObject newHighScoreBurstObj;

    [Header("Labels")]
    public UILabel[] maxDistanceLabels;
    /// <summary>
    /// Passed as the GetInt default so a missing key can be told apart from a stored 0.
    /// </summary>
    readonly int NOT_FOUND = int.MinValue;

    /// <summary>
    /// Holds the same object as kaijuSprite, so only the atlas fields keep a value from before
    /// OnEnable changes the sprites.
    /// </summary>
    UISprite defaultKaijuSprite;
    UIAtlas defaultKaijuAtlas;
    UISprite defaultKaijuSpriteShadow;
    UIAtlas defaultKaijuSpriteShadowAtlas;

    UserDataMgr udm;
    UISlider slider;
    GameObject dataRobotFightObj;
    DataRobotFight currDRF;

    /// <summary>
    /// Target distance for the slider: re-read each frame in campaign, and set from the high-score
    /// item's score in endless.
    /// </summary>
    int maxDistance;
    int prevMaxDistance;
    int currDistance;
    bool hasSetupDefaults = false;
    bool isEnabled = false;
    bool isPaused = false;
    /// <summary>
    /// Keeps RunDistanceReached to one post per enable.
    /// </summary>
    bool hasNotified = false;
    Color kaijuSpriteShadowColor;

    bool isEndlessMode = false;
    bool hasNewHighScore = false;
    HighScoreItem currPlayerTarget;

    /// <summary>
    /// Each missing piece returns early, leaving defaults unset; udm is fetched again in OnEnable
    /// when this step did not reach it. A null kaijuSprite is looked up on a child named
    /// "KaijuSprite".
    /// </summary>
    void Awake()
    {
        slider = gameObject.GetComponent<UISlider>();
        if(slider == null)
        {
            Util.LogWarning("UIKaijuBar: UISlider not found");
            return;
        }
        if (kaijuSprite == null)
        {
            Transform kaijuSpriteChild;
            kaijuSpriteChild = transform.FindChild("KaijuSprite");
            if (kaijuSpriteChild == null) return;
            kaijuSprite = kaijuSpriteChild.GetComponent<UISprite>();
            if (kaijuSprite == null) return;
        }
        if(kaijuSpriteShadow == null)
        {
            Util.LogWarning("UIKaijuBar: kaijuSpriteShadow not found");
            return;
        }
        if(string.IsNullOrEmpty(defaultSpriteName))
        {
            Util.LogWarning("UIKaijuBar: invalid default sprite name");
            return;
        }

        if(!hasSetupDefaults)
        {
            defaultKaijuSprite = kaijuSprite;
            defaultKaijuAtlas = kaijuSprite.atlas;
            defaultKaijuSpriteShadow = kaijuSpriteShadow;
            defaultKaijuSpriteShadowAtlas = kaijuSpriteShadow.atlas;
            kaijuSpriteShadowColor = kaijuSpriteShadow.color;
            hasSetupDefaults = true;
        }
        
        udm = GameMgr.GetUDM();
        if(udm == null)
            return;
    }

    void OnEnable()
    {
        if(udm == null)
        {
            udm = GameMgr.GetUDM();
            if(udm == null)
            {
                Util.LogWarning("UIKaijuBar: OnEnable: udm not found, aborting");
                return;
            }
        }
        if (kaijuSpriteAtlas == null)
        {
            Util.LogWarning("UIKaijuBar: OnEnable: kaijuSpriteAtlas not found, aborting");
            return;
        }
        GameStateMgr gsMgr = GetGameStateMgr();
        if(gsMgr == null)
        {
            Util.LogWarning("UIKaijuBar: OnEnable: GameStateMgr not found, aborting");
            return;
        }

        GSRun gsRun = null;
        try
        {
            // A null state casts to null without throwing, and any non-GSRun state is caught here;
            // both cases take the campaign branch below.
            gsRun = (GSRun)gsMgr.GetCurrentState();
        }catch(System.InvalidCastException)
        {
            Util.LogWarning("UIKaijuBar: current state is not type GSRun, continuing");
        }
        if(gsRun == null || !gsRun.IsEndless())//gsRun is not endless if either gsRun is null or is set to be non-Endless
        {
            if(campaignParentObj == null)
            {
                return;
            }
            if(!campaignParentObj.active)
            {
                campaignParentObj.SetActive(true);
            }
            if(endlessParentObj.active)
            {
                endlessParentObj.SetActive(false);
            }

            Util.LogWarning("UIKaijuBar: NOT in endless mode - " + gsRun);

            // A missing RobotCurrentLevel counts as 0, which selects the first-run default sprite
            // below.
            int currentLevel = udm.GetInt("RobotCurrentLevel", 0);
            dataRobotFightObj = GSRobot.GetFightDataObject(currentLevel);

            if(dataRobotFightObj == null)
            {
                Util.LogWarning("UIKaijuBar: OnEnable: dataRobotFightObj not found! aborting");
                return;
            }

            currDRF = dataRobotFightObj.GetComponent<DataRobotFight>();
            if(currDRF == null)
            {
                Util.LogWarning("UIKaijuBar: OnEnable: currDRF not found! aborting");
                return;
            }

            // Levels above 0 use the fight's chibi sprite from kaijuSpriteAtlas for both the
            // sprite and its shadow, with the shadow colour saved in Awake.
            if (currentLevel > 0)
            {
                kaijuSprite.atlas = kaijuSpriteAtlas;
                kaijuSprite.spriteName = currDRF.spriteChibi;

                kaijuSpriteShadow.atlas = kaijuSpriteAtlas;
                kaijuSpriteShadow.spriteName = currDRF.spriteChibi;
                kaijuSpriteShadow.color = kaijuSpriteShadowColor;
            }
            else
            {
                Util.LogWarning("UIKaijuBar: First run!");

                kaijuSprite.atlas = defaultKaijuAtlas;
                kaijuSprite.spriteName = defaultSpriteName;

                // Uses the sprite's default atlas for the shadow too, so both show the same
                // default sprite.
                kaijuSpriteShadow.atlas = defaultKaijuAtlas;
                kaijuSpriteShadow.spriteName = defaultSpriteName;
                kaijuSpriteShadow.color = kaijuSpriteShadowColor;
            }

            isEndlessMode = false;

            Util.LogWarning("UIKaijuBar: NO ENDLESS: kaijuSprite.spriteName - " + kaijuSprite.spriteName);
            
        } //if in run, but not Endless [if levelNum <= 0, then it's a FTUE]
        else if(gsRun.IsEndless())//gsRun is endless
        {
            if(endlessParentObj == null)
            {
                return;
            }
            if(!endlessParentObj.active)
            {
                endlessParentObj.SetActive(true);
            }
            if(campaignParentObj.active)
            {
                campaignParentObj.SetActive(false);
            }

            Util.LogWarning("UIKaijuBar: YES! in endless mode - " + gsRun);

            // Each enable starts endless mode with no high score passed.
            isEndlessMode = true;
            hasNewHighScore = false;
            
            HighScoreMgr hsMgr = GetHighScoreMgr();
            if(hsMgr == null)
            {
                return;
            }

            // Init runs before reading the player's own entry.
            hsMgr.Init();
            currPlayerTarget = hsMgr.GetSelfHighScoreItem();

            Util.LogWarning("CurrPlayerTarget = " + (currPlayerTarget != null ? currPlayerTarget.ToString() : "none"));
            // A null entry is replaced inside SetNewPlayerGoalEndless by a new empty
            // HighScoreItem.
            SetNewPlayerGoalEndless(currPlayerTarget);
        }

        // Reached only after a complete mode setup; every early return above leaves isEnabled
        // unchanged, so Update keeps skipping after a failed first enable.
        AddListeners();
        hasNotified = false;
        isEnabled = true;

        // Overwrites the value SetNewPlayerGoalEndless stored.
        prevMaxDistance = 0;
    }

    /// <summary>
    /// Empties the slider and the per-run state so the next enable starts from zero.
    /// </summary>
    void OnDisable()
    {
        if (slider)
        {
            slider.value = 0.0f;
        }

        ResetValue();
        RemoveListeners();
        
        isEnabled = false;
    }

    /// <summary>
    /// Runs each frame, doing nothing while disabled or paused.
    /// </summary>
    void Update()
    {
        if (!isEnabled)
        {
            Util.LogWarning("KaijuBar disabled, aborting update");
            return;
        }

        if (isPaused)
        {
            Util.LogWarning("KaijuBar: isPaused!");
            return;
        }

        currDistance = udm.GetInt("RunPlayerDistance", NOT_FOUND);
        if(currDistance == NOT_FOUND)
        {
            Util.LogWarning("UIKaijuBar: currDistance not found; aborting");
            return;
        }
        if(!isEndlessMode)
        {
            // Re-reading each frame picks up a target changed during the run.
            maxDistance = udm.GetInt("RunLevelTargetDistance", NOT_FOUND);
            if(maxDistance == NOT_FOUND)
            {
                Util.LogWarning("UIKaijuBar: maxDistance not found; aborting");
                return;
            }
        }
        else //isEndlessMode
        {
            if (!hasNewHighScore)
            {
                // A stored target below zero is replaced with maxDistance; int.MinValue fails the
                // second test, so a missing key is left alone. For example a stored -1 becomes the
                // high score's score.
                int currMaxDistance = udm.GetInt("RunLevelTargetDistance", NOT_FOUND);
                if (currMaxDistance < 0 && currMaxDistance > NOT_FOUND)
                    udm.SetInt("RunLevelTargetDistance", maxDistance);
            }
            else
            {
                // After a new high score the stored target follows the current distance and the
                // slider stays full.
                udm.SetInt("RunLevelTargetDistance", currDistance);
                if (slider)
                {
                    slider.value = 1f;
                }
            }
        }

        if (currDistance >= maxDistance)
        {
            // If NotifyMgr is missing, the return also skips the slider update, and hasNotified
            // stays false so the post is retried next frame.
            if (!isEndlessMode && !hasNotified)
            {
                NotifyMgr nMgr = GetNotifyMgr();
                if (nMgr == null)
                {
                    return;
                }

                Hashtable h = new Hashtable();
                h["distance"] = maxDistance;

                nMgr.PostNotify(NotifyType.RunDistanceReached, this, h);
                hasNotified = true;
                Util.LogWarning("END OF DISTANCE");
            }
            else if (isEndlessMode)
            {
                if (!hasNewHighScore)
                {
                    HighScoreMgr hsMgr = GetHighScoreMgr();
                    if (hsMgr == null)
                    {
                        return;
                    }

                    // The target is cleared just before the test, so passing it hides the
                    // portrait, shows the burst and sets hasNewHighScore.
                    currPlayerTarget = null;

                    if (currPlayerTarget == null)
                    {
                        portraitParentObj.SetActive(false);
                        newHighScoreBurstObj.SetActive(true);
                        hasNewHighScore = true;
                    }
                    else
                    {
                        portraitParentObj.SetActive(true);
                        newHighScoreBurstObj.SetActive(false);
                        SetNewPlayerGoalEndless(currPlayerTarget);
                        hasNewHighScore = false;

                        udm.SetInt("RunLevelTargetDistance", maxDistance);
                        if (slider)
                        {
                            slider.value = Mathf.Clamp(0f, 0f, 1f);
                        }
                    }
                }
            }
        }

        // Progress is distance over target, clamped to 0–1; for example 150 of 600 gives 0.25, and
        // 700 of 600 gives 1. A zero target skips the update with a warning.
        if (slider && maxDistance != 0)
        {
            float progress = (float)currDistance / maxDistance;
            slider.value = Mathf.Clamp(progress, 0.0f, 1.0f);
        }
        else
        {
            Util.LogWarning("MaxDistance is zero!");
        }
    }

    /// <summary>
    /// Null labels are skipped, and a label's active flag is written only when it differs from
    /// value.
    /// </summary>
    void SetMaxDistanceVisibility(bool value)
    {
        foreach(UILabel lbl in maxDistanceLabels)
        {
            if (lbl == null)
                continue;
            if (lbl.active != value)
                lbl.active = value;
        }
    }

    /// <summary>
    /// A null item is replaced by an empty one. Any missing portrait data or UI reference returns
    /// before maxDistance changes, so the previous target stays. Otherwise the portrait, name and
    /// target are taken from the item, e.g. a score of 1200 becomes the 1200 target.
    /// </summary>
    void SetNewPlayerGoalEndless(HighScoreItem newPlayer)
    {
        if (newPlayer == null)
            newPlayer = new HighScoreItem();

        if (newPlayer != currPlayerTarget)
            currPlayerTarget = newPlayer;

        if (newPlayer.portraitSpriteName == null)
            return;
        if(newPlayer.portraitSpriteAtlas == null)
            return;
        if (newPlayer.name == null)
            return;
        if (endlessPortrait == null)
            return;
        if (endlessNameLabel == null)
            return;
        if (endlessParentObj == null)
            return;
        if (!endlessParentObj.active)
            endlessParentObj.SetActive(true);

        endlessPortrait.atlas = newPlayer.portraitSpriteAtlas;
        endlessPortrait.spriteName = newPlayer.portraitSpriteName;
        endlessNameLabel.text = newPlayer.name;
        prevMaxDistance = maxDistance;
        maxDistance = newPlayer.score;
    }

    /// <summary>
    /// Must pass the same OnRunInitState delegate that RemoveListeners removes.
    /// </summary>
    void AddListeners()
    {
        NotifyMgr nMgr = GetNotifyMgr();
        if(nMgr == null)
        {
            return;
        }

        nMgr.AddListener(NotifyType.RunInitState, OnRunInitState);
    }

    void RemoveListeners()
    {
        NotifyMgr nMgr = GetNotifyMgr();
        if(nMgr == null)
        {
            return;
        }

        nMgr.RemoveListener(NotifyType.RunInitState, OnRunInitState);
    }

    void OnRunInitState(Notify n)
    {
        ResetValue();
    }

    /// <summary>
    /// The portrait is restored only when the burst was shown. hasNotified and maxDistance are not
    /// touched here.
    /// </summary>
    public void ResetValue()
    {
        currDistance = 0;
        prevMaxDistance = 0;
        if (hasNewHighScore)
        {
            newHighScoreBurstObj.SetActive(false);
            portraitParentObj.SetActive(true);
        }
        hasNewHighScore = false;
    }

    /// <summary>
    /// While paused, Update returns before reading distances, so the slider stays frozen.
    /// </summary>
    public void Pause()
    {
        isPaused = true;
    }

    public void Unpause()
    {
        isPaused = false;
    }
    public bool IsPaused()
    {
        return isPaused;
    }

    void OnValueChange()
    {

    }
}
}
