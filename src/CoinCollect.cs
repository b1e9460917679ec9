/*
 * A pickup coin that registers with the coin group above it and, when touched by the player or
 * headstart collider, plays effects, grants gold, notifies listeners and its group, then returns
 * to the pool a second later.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX
{
public class CoinCollect : ALTBehaviour
{
	public bool isCollected = false;
	public bool isRegistered = false;
	public int score=10;

	void Start ()
	{
        Init();
	}

    private void Init()
    {
        isCollected = false;
        isRegistered = false;
    }

	// Update is called once per frame
	void Update ()
    {
        if (!isRegistered)
        {
            isRegistered = true;
            // SendMessageUpwards reaches this object and every ancestor, so any CoinGroup above
            // the coin records it.
            gameObject.SendMessageUpwards("RegisterCoin", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }
	}
	
    private void Collect()
	{
		// Enter and stay triggers can both fire for the same contact, so this flag keeps the
		// reward to one per coin.
		if (isCollected)
			return;

		if (GetAudioMgr() != null)
			GetAudioMgr().PlayCoinCollect();
		
		Util.SetAnimation(gameObject, "Coin_Get");

		UserDataMgr udm = GameMgr.GetUDM();
	    
	    if (udm != null)
        {
            // The GoldPerCoin config value, defaulting to "1", must parse as a whole number or
            // int.Parse throws.
            udm.AddCoins(int.Parse(LiveOpsUtil.Instance.GetSwrveGameConfigAttribute("GoldPerCoin", "1")));
        }
        else
        {
            Util.Log("UserDataMgr == null");
        }

		if (GetNotifyMgr() != null)
			GetNotifyMgr().PostNotify(NotifyType.RunCollectCoin, this);
		
	    isCollected = true;
	    gameObject.SendMessageUpwards("CollectCoin", this.gameObject, SendMessageOptions.DontRequireReceiver);
	    
	    // Delayed return to pool
	    StartCoroutine(DestroyFromPoolWait(1));
	}
	
	private IEnumerator DestroyFromPoolWait(float seconds)
	{
        yield return new WaitForSeconds(seconds);

        if (GetPoolMgr() != null)
		{
		    GetPoolMgr().Destroy(gameObject);
        } else {
			Destroy(this.gameObject, 0.001f);
		}
	}
	
	private void OnTriggerEnter2D(Collider2D col) 
	{
		if(col && col.gameObject)
		{
     	    if (col.gameObject.tag == "Player" || col.gameObject.tag == "HeadstartCollider") 
     	    { 
     	    	Collect();									
     	    }
    	}
	}
	
	private void OnTriggerStay2D(Collider2D col)
	{
		if( col && col.gameObject )
		{
			// Collect by headstart collider
			if( col.gameObject.tag == "HeadstartCollider" )
			{
				Collect();
			}
		}
	}	
}
}
