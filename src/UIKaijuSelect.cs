/*
 * Popup for one kaiju fight, filled from the Hashtable passed to Show with a mode and a
 * DataRobotFight. Mode 0 shows the locked layout and a row of keys for player levels leading to
 * the fight. Mode 1 shows the unlocked layout with the fight button, and mode 2 shows a paid
 * unlock button whose coin cost comes from "cost". SwitchButton keeps one of the buttons active at
 * a time. Fighting moves the game to prerun, and a paid unlock spends coins and moves to prerobot;
 * both hide this UI.
 */
using UnityEngine;

namespace LORVINEX
{
public class UIKaijuSelect : UIBase {
    public GameObject lockedButton;
    public GameObject fightButton;
    public GameObject fastUnlockButton;
    public GameObject lockedGroup;
    public GameObject unlockedGroup;

    public UILabel kaijuName;
    public UILabel kaijuLevel;
    public UILabel lockedMessageLevel;
    public UISprite kaijuSprite;

    public UIGrid locksGrid;
    public UIOnOff keyObject;

    int fastUnlockCost;
    /// <summary>
    /// Last button shown through SwitchButton, hidden before the next one is shown.
    /// </summary>
    GameObject currentActiveButton;

	public override void Show(System.Collections.Hashtable param)
	{
		base.Show (param);
        
        // Both keys are required; base.Show has already run either way.
        if(!param.Contains("mode") || !param.Contains("datarobotfight"))
        {
            return;
        }

        // The values must be a boxed int and a DataRobotFight, or these casts throw.
        int mode = (int)param["mode"];
        DataRobotFight drf = (DataRobotFight)param["datarobotfight"];
        if(drf == null || drf.info == null)
        {
            return;
        }
        if(kaijuSprite != null && !string.IsNullOrEmpty(drf.spriteBig))
        {
            kaijuSprite.spriteName = drf.spriteBig;
        }
        kaijuName.text = Util.GetLoc(drf.info.nameLocalized);
        kaijuLevel.text = Util.GetLocReplace("Generic/Player_Level", drf.playerLevel.ToString());
        lockedMessageLevel.text = "Run to reach level "+drf.playerLevel.ToString();

        // All three buttons start hidden, so an unknown mode leaves none visible.
        if(lockedButton != null)
            NGUITools.SetActive(lockedButton, false);
        if(fightButton != null)
            NGUITools.SetActive(fightButton, false);
        if(fastUnlockButton != null)
            NGUITools.SetActive(fastUnlockButton, false);

        switch(mode)
		{
		case 0:
			SwitchButton(lockedButton);
			NGUITools.SetActive(lockedGroup, true);
			NGUITools.SetActive(unlockedGroup, false);
            FillUpLocks(drf);
			break;
		case 1:
			SwitchButton(fightButton);
			NGUITools.SetActive(lockedGroup, false);
			NGUITools.SetActive(unlockedGroup, true);
			break;
		// Mode 2 leaves both groups as they were, and fastUnlockCost keeps its previous value when
		// "cost" is absent.
		case 2:

			SwitchButton(fastUnlockButton);
			if(param.Contains("cost"))
			{
				fastUnlockCost = (int)param["cost"];
			}
			break;
		}
	}

    /// <summary>
    /// Rebuilds the key row. One key is shown per player level between the previous fight and this
    /// one, and those the player has already reached are switched on.
    /// </summary>
    void FillUpLocks(DataRobotFight drf)
    {
        if(drf == null)
        {
            return;
        }
        if(keyObject == null)
        {
            return;
        }
        if(locksGrid == null)
        {
            return;
        }
        if(locksGrid.gameObject == null)
        {
            return;
        }

        UIWidget keyWidget = keyObject.GetComponent<UIWidget>();
        if(keyWidget == null)
        {
            return;
        }
        DataRobotFight[] fights = GSRobot.GetFights();
        if(fights == null)
        {
            return;
        }

        // Old keys are removed before new clones are added.
        Util.DeleteAllChildren(locksGrid.gameObject);
        locksGrid.Reposition();
        // Cells are the key widget's size, with 2 extra units of width between keys.
        locksGrid.cellWidth = keyWidget.width+2.0f;
        locksGrid.cellHeight = keyWidget.height;

        int currentLevel = GameMgr.GetUDM().GetInt("PlayerLevel", 0);
        int prevLevel = 0;
        int nextLevel = 0;
        // Walks fights in order: prevLevel ends one past the level of the fight before drf, and
        // nextLevel is drf's level. With the previous fight at 4, drf at 9 and player level 7,
        // prevLevel is 5, keysNeeded is 4 and keysHave is 2.
        foreach(DataRobotFight drfi in fights)
        {
            if(drfi == drf)
            {
                nextLevel = drfi.playerLevel;
                break;
            }

            prevLevel = drfi.playerLevel+1;
        }

        int keysNeeded = nextLevel - prevLevel;
        int keysHave = keysNeeded-(nextLevel-currentLevel);

        Util.Log("playerLevel = "+currentLevel);
        Util.Log("nextLevel = "+nextLevel);
        Util.Log("prevLevel = "+prevLevel);
        Util.Log("keysNeeded="+keysNeeded+" keysHave="+keysHave);

        // A player already past the fight's level gives more keys had than needed, e.g. level 10
        // against 9 gives 5 of 4. That case logs an error and leaves the row empty.
        if(keysNeeded < keysHave)
        {
            Util.LogError("WTF happened there. keysNeeded="+keysNeeded+" keysHave="+keysHave);
            return;
        }

        System.Collections.Generic.List<GameObject> objects = new System.Collections.Generic.List<GameObject>();
        for(int i=0; i<keysNeeded; ++i)
        {
            GameObject go = (GameObject)Instantiate(keyObject.gameObject);
            go.transform.parent = locksGrid.transform;
            go.SetActive(true);
            objects.Add(go);
        }
        // The grid is repositioned a sixtieth of a second after the clones are added.
        locksGrid.Invoke("Reposition", 0.016666668f);

        // Only the first keysHave clones are switched on, and a negative count switches none.
        for(int i=0; i<keysHave; ++i)
        {
            GameObject go = objects[i];
            if(go == null)
            {
                continue;
            }

            UIOnOff onoff = go.GetComponent<UIOnOff>();
            if(onoff == null)
            {
                continue;
            }
            onoff.Set(true);
        }
    }

    public void OnFightBtn()
    {
        if(GetGameStateMgr() == null || GetUIMgr() == null)
        {
            return;
        }

        // The click is posted before the state changes to prerun.
        GetNotifyMgr().PostNotify(NotifyType.KaijuFightButtonClicked, this);
        GetGameStateMgr().SetState("prerun");
        GetUIMgr().HideUI(gameObject.name);
    }

    public void OnFastUnlock()
    {
        UserDataMgr udm = GetUserDataMgr();
        if(udm == null)
        {
            return;
        }

        // Without enough coins, the coin store opens and nothing else changes.
        if(!udm.UseCoins(fastUnlockCost))
        {
            Util.Log("Revive failed, not enough coins");
            UIMgr uim = GetUIMgr();
            if(uim != null)
            {
                uim.ShowUI("UIStoreCoins");
            }
            return;
        }

        NGUITools.SetActive(fastUnlockButton, false);
        NGUITools.SetActive(fightButton, false);
        GetGameStateMgr().SetState("prerobot");
        GetUIMgr().HideUI(gameObject.name);
    }

    /// <summary>
    /// A null button is ignored and the current one stays shown.
    /// </summary>
    void SwitchButton(GameObject btn)
    {
        if(btn == null)
        {
            return;
        }

        if(currentActiveButton != null)
        {
            NGUITools.SetActive(currentActiveButton,false);
        }

        currentActiveButton = btn;
        NGUITools.SetActive(btn, true);
    }
}
}
