/*
 * Turns on the GameObjects of one configured skin set and turns off others, either on request
 * through SetSkin or at Start from the names a skin manager reports. Each DataSkinSet entry
 * carries a name, a SkinType and a list of parts, and both paths walk the whole skinSet array and
 * toggle those parts with SetActive. At Start, a matching player set also hands one of its parts
 * and that part's Animator to the RunnerGround on the same object. Start returns before touching
 * any part when the game manager or the skin manager is missing.
 */
using UnityEngine;

namespace LORVINEX
{
public class SkinController : ALTBehaviour
{
    private SkinMgr skinMgr;

    /// <summary>
    /// if this is a sentai, what PrefsTypes will it use to find its skin?
    /// </summary>
    [Tooltip("if this is a sentai, what PrefsTypes will it use to find its skin?")]
    public SentaiSkinPref sentaiSkinPref;

    private string sentaiSkinPrefString;

    [SerializeField]
    private DataSkinSet[] skinSet;

    private bool disabledCurrentActive;
    private string currentSetName;

    private RunnerGround runnerRef;
    private Animator runnerAnimator;
    private GameObject runnerObj;

    /// <summary>
    /// Returns true when a set's name matches setName ignoring case, or when setName is the default
    /// name, which turns every set off. Example: with sets "Red" and "Blue", SetSkin("red") shows
    /// Red's parts, hides Blue's and returns true; SetSkin("Green") hides both and returns false.
    /// </summary>
    public bool SetSkin(string setName)
    {
        bool success = false;
        bool deactivateAll = false;

        // Null or empty names return false before any part is touched.
        if(string.IsNullOrEmpty(setName))
        {
            return false;
        }

        if(string.Equals(setName, StringConstants.SkinNameDefault))
        {
            success = true;
            deactivateAll = true;
        }

        foreach(var set in skinSet)
        {
            if(deactivateAll || string.Compare(setName, set.SetName, true) != 0)
            {
                foreach(var part in set.SkinParts)
                {
                    if(part != null)
                    {
                        part.SetActive(false);
                    }
                }
            }
            else
            {
                foreach(var part in set.SkinParts)
                {
                    if(part != null)
                    {
                        part.SetActive(true);
                    }
                }

                success = true;
            }
        }

        return success;
    }


    private void Start()
    {
        if(GameMgr.Instance == null)
        {
            return;
        }

        skinMgr = GameMgr.Instance.GetSkinMgr();

        if(skinMgr == null)
        {
            return;
        }

        string prevSetName = null;
        string minionSetName = null;

        if(runnerRef == null)
        {
            runnerRef = GetComponent<RunnerGround>();
        }

        currentSetName = null;

        // Each set picks the name it compares against by its type: minion sets use the manager's
        // minion name, trail sets the current trail, and every other type the runner skin for
        // sentaiSkinPref.
        foreach(var set in skinSet)
        {
            if(set.SkinType == SkinType.MinionSkin)
            {
                // The minion name is read once, at the first minion set, and kept for the later
                // ones, so a player or trail set before it does not lend its name.
                if(minionSetName == null)
                {
                    minionSetName = skinMgr.CurrentMinionSetName;
                }
                currentSetName = minionSetName;

                prevSetName = StringConstants.SkinNameDefault;
            }
            else if(set.SkinType == SkinType.Trail)
            {
                currentSetName = skinMgr.CurrentRunnerTrail;
                prevSetName = skinMgr.PreviousRunnerTrail;
            }
            else
            {
                currentSetName = skinMgr.GetCurrentRunnerSkin(sentaiSkinPref);
            }

            // An empty or missing name from the manager is treated as the default name.
            if(string.IsNullOrEmpty(currentSetName))
            {
                currentSetName = StringConstants.SkinNameDefault;
            }

            bool isDefault = currentSetName == StringConstants.SkinNameDefault;

            // A minion set whose name resolves to the default is skipped entirely, so its parts
            // keep whatever active state they had.
            if(isDefault && set.SkinType == SkinType.MinionSkin)
            {
                continue;
            }

            // When no previous name has been read yet and the current name is the default, the
            // manager's PreviousRunnerTrail is recorded as the default name.
            if(string.IsNullOrEmpty(prevSetName) && isDefault)
            {
                skinMgr.PreviousRunnerTrail = StringConstants.SkinNameDefault;
            }

            bool isPlayerSkin = set.SkinType == SkinType.PlayerSkin;

            // Names are compared case-sensitively here, unlike in SetSkin.
            if(currentSetName == set.SetName)
            {
                runnerAnimator = null;
                runnerObj = null;

                foreach(var part in set.SkinParts)
                {
                    if(part != null)
                    {
                        part.SetActive(true);
                    }

                    // Each part overwrites runnerObj, so the last part in the list is the one that
                    // reaches the runner; a null last part leaves the Animator null.
                    if(isPlayerSkin && runnerRef != null)
                    {
                        runnerObj = part;
                        runnerAnimator = part != null ? part.GetComponent<Animator>() : null;
                    }
                }

                // The runner's sprite object and animator are replaced only when that last part
                // has an Animator.
                if(isPlayerSkin && runnerRef != null && runnerAnimator != null)
                {
                    runnerRef.SetGOPlayerSprite(runnerObj);

                    runnerRef.runnerAnimator = runnerAnimator;
                }
            }
            else if(currentSetName != set.SetName && isPlayerSkin)
            {
                foreach(var part in set.SkinParts)
                {
                    if(part != null)
                    {
                        part.SetActive(false);
                    }
                }
            }
            else if(set.SkinType != SkinType.MinionSkin && set.SetName == skinMgr.PreviousRunnerTrail)
            {                
                foreach(var part in set.SkinParts)
                {
                    if(part == null || !part.activeSelf)
                    {
                        continue;
                    }

                    part.SetActive(false);
                }
            }
        }
    }
}

}
