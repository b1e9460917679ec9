/*
 * Tracks the coins registered beneath this object and, when the last of them is collected, awards
 * a completion bonus, shows a perfect message on the HUD and plays a sound.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace LORVINEX
{
public class CoinGroup : ALTBehaviour
{
    public AudioClip clipGotAll;

    private List<GameObject> coins = new List<GameObject>();
    private bool haveCoins;

	void Start ()
    {
        if (audio == null) gameObject.AddComponent<AudioSource>();

	}

	void Update ()
    {
	    
	}
	
    /// <summary>
    /// Reached through SendMessage from the coins, which can call private methods; objects whose
    /// names lack "Coin" are ignored.
    /// </summary>
    private void RegisterCoin(GameObject coin)
    {
        if (!coin) return;
        if (coin.name.IndexOf("Coin") == -1) return;
        
        coins.Add(coin);
        haveCoins = true;
    }

    private void CollectCoin(GameObject coin)
    {
        if (!haveCoins) return;
        if (!coin) return;
        if (coin.name.IndexOf("Coin") == -1) return;

        coins.Remove(coin);

        // all coins in the group have been collected!
        if (coins.Count <= 0)
        {
            DataConstants dc = GameMgr.Instance.GetDataConstants();
            // Without the constants the group completes silently, with no message or reward.
            if (!dc) return;

            // With a bonus of 50 and a coin doubler the player gets 100, shown as "+100".
            int cgcBonus = dc.coinGroupCompleteBonus;
            if (GameMgr.Instance.GetInventoryMgr().HaveCoinDoubler())
                cgcBonus *= 2;

            // send notification to hud to display amazing text message
            if (GetNotifyMgr() != null)
            {
                Hashtable ht = new Hashtable();
                ht.Add("message", Util.GetLoc("UIRun/Perfect"));
                ht.Add("score", "+" + cgcBonus.ToString());
                ht.Add("scoreType", "(c)");

                GetNotifyMgr().PostNotify(NotifyType.HUDTextMsg, this, ht);

                // The perfect-group count only rises when a notify manager exists.
                UserDataMgr.AddToPrefsInt("CurrentPerfectGroup", 1);
            }

            // send reward
            UserDataMgr udm = GameMgr.GetUDM();
            if (udm != null) 
                udm.AddCoins(cgcBonus);
                
            if (GetAudioMgr() != null)
                GetAudioMgr().PlaySFX(clipGotAll);
        }
    }
}
}
