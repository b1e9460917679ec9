/*
 * After Facebook connect, closes this gate, then opens the subscription gate for users never
 * subscribed, or marks them subscribed and syncs player data.
 */
using UnityEngine;

namespace LORVINEX {
	public class UIGateFB : UIBase {
		
		
		public void OnFBConnectSuccess(){
			UIMgr uIMgr = GameMgr.Instance.GetUIMgr();
			TorveTix apm = TorveTix.Instance;

			if(!apm.userPreviouslySubscribed)
			{
				uIMgr.HideUI("UIGateFB_Lantevia");
				uIMgr.ShowUI("UIGateSubscription_Lantevia");
			}else
			{
				uIMgr.HideUI ("UIGateFB_Lantevia");
				TorveTix.Instance.setAsSubscribed(true);
				TorveTix.Instance.SyncPlayerData();
			}
		}

	}
}
