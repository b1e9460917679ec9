/*
 * Subscription gate for the number saved under UserMIN. CheckSubscription sends a check request,
 * swaps the prompt for a loading panel, polls every three seconds until no requests are pending,
 * then restores the prompt. SubscribeUser follows the same pattern but branches on the last
 * response status.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX {
	public class UIGateSubscription : UIBase {

		public GameObject SuscriptionPrompt;

		public GameObject SubscriptionLoading;


		public void OnSubmitSubscription()
		{
			
			StartCoroutine("CheckSubscription");
		}

		IEnumerator CheckSubscription()
		{
			
			// Falls back to "none" when the registration screen saved no number.
			string userNumber = GameMgr.GetUDM().GetString("UserMIN", "none");
			
			TorveTix.Instance.apiCheckSubscription(userNumber);
			NGUITools.SetActive(SuscriptionPrompt, false);
			NGUITools.SetActive(SubscriptionLoading, true);
			//check if the request has finished
			while (TorveTix.Instance.hasPendingRequests()) {
				yield return new WaitForSeconds(3f);
			}


			NGUITools.SetActive(SuscriptionPrompt, true);
			NGUITools.SetActive(SubscriptionLoading, false);
			
		}

		IEnumerator SubscribeUser()
		{

			string userNumber = GameMgr.GetUDM().GetString("UserMIN", "none");
			
			TorveTix.Instance.apiSubscribeUser(userNumber);
			NGUITools.SetActive(SuscriptionPrompt, false);
			NGUITools.SetActive(SubscriptionLoading, true);
			//check if the request has finished
			while (TorveTix.Instance.hasPendingRequests()) {
				yield return new WaitForSeconds(3f);
			}


			
			// Status 200 or 400 takes the success path; any other status opens the failure dialog.
			if(TorveTix.Instance.lastRequest.response.status == 200 || TorveTix.Instance.lastRequest.response.status == 400)
			{
				OnSubscriptionSuccess();

			}else
			{
				OnSubscriptionFail();
			}
			
		}
		
		
		public void OnSubscriptionFail()
		{
			UIMgr uIMgr = GameMgr.Instance.GetUIMgr();
			uIMgr.ShowUI("UISubscriptionFailed");
		}
		
		/// <summary>
		/// Marks the player subscribed, closes this gate and syncs player data, as the other gates
		/// do for returning subscribers.
		/// </summary>
		public void OnSubscriptionSuccess()
		{
			TorveTix.Instance.setAsSubscribed(true);
			UIMgr uIMgr = GameMgr.Instance.GetUIMgr();
			uIMgr.HideUI("UIGateSubscription_Lantevia");
			TorveTix.Instance.SyncPlayerData();
		}
		
	}
}
