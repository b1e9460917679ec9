/*
 * Drives phone-number registration across entry, waiting and verification panels. Handlers enable
 * the submit buttons only for a seven-character number, and for a six-character code with the
 * terms toggle checked. Each submit coroutine fires a TorveTix request, shows the waiting panel,
 * polls until no requests are pending, then reads the last response status. The number is stored
 * under UserMIN so later steps and the subscription gate can read it back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace LORVINEX {
	public class UIGateRegistration : UIBase {

		public GameObject RegistrationEnter;

		public GameObject RegistrationVerify;

		public GameObject RegistrationWaiting;

		public UIButton buttonSubmit;

		public UIButton buttonSubmitVerify;

		public UIToggle tocCheck;

		public UILabel verifyLabel;

		public string urlTOC;

		private string userNumber;

		private string verifyCode;

		private bool numberValid;

		private bool verificationValid;


		/// <summary>
		/// Every time the screen regains focus, number submission starts disabled until
		/// OnNumberChanged sees a valid number.
		/// </summary>
		protected override void OnGainFocus()
		{
			base.OnGainFocus();
			buttonSubmit.isEnabled = false;
		}

		/// <summary>
		/// The verify button needs both the terms toggle and a six-character code, so each handler
		/// re-checks the other flag.
		/// </summary>
		public void OnTOCChanged()
		{
			if (tocCheck.value == true && verificationValid == true){
				buttonSubmitVerify.isEnabled = true;
			}else{
				buttonSubmitVerify.isEnabled = false;
			}
		}

		
		/// <summary>
		/// Only length is checked: any seven-character text counts as valid.
		/// </summary>
		public void OnNumberChanged()
		{
			if (TorveTix.Instance.userPhoneNumber.text.Length == 7)
			{
				numberValid = true;
				buttonSubmit.isEnabled = true;
			}else{
				numberValid = false;
				buttonSubmit.isEnabled = false;
			}
		}

		
		public void OnVerifyChanged()
		{
			if (verifyLabel.text.Length == 6)
			{
				verificationValid = true;
				if(tocCheck.value == true){
					buttonSubmitVerify.isEnabled = true;
				}
			}else{
				verificationValid = false;
				buttonSubmitVerify.isEnabled = false;
			}
		}
		//Send Phone Number
		public void OnSubmitNumber()
		{
			StartCoroutine("SubmitUser");
		}

		//TOC
		public void OnTOCHyperlink()
		{	
			TorveTix apm = TorveTix.Instance;

			apm.apiSendTermsAndConditions(userNumber);
			UIMgr uIMgr = GameMgr.Instance.GetUIMgr();
			uIMgr.ShowUI("UITOCSent");
		}
		
		IEnumerator SubmitUser()
		{	
			TorveTix apm = TorveTix.Instance;
			UIMgr uiMgr = GameMgr.Instance.GetUIMgr();

			// Joins prefix and number, then drops the first character; prefix "X12" and number
			// "3456789" give "123456789". The button path only allows seven-character numbers, so
			// the string is non-empty.
			userNumber = apm.userPhoneNumberPrefix.text + apm.userPhoneNumber.text;
			userNumber = userNumber.Substring(1, userNumber.Length -1);

			apm.apiCreateUser(userNumber);

			NGUITools.SetActive(RegistrationEnter, false);

			NGUITools.SetActive(RegistrationWaiting, true);

			// Polls in three-second steps, so a reply can be noticed up to three seconds late.
			while (apm.hasPendingRequests()) {
				yield return new WaitForSeconds(3f);
			}
			
			// Saved before the status check, so a failed request still overwrites UserMIN.
			GameMgr.GetUDM().SetString("UserMIN", userNumber);

			// Both 200 and 201 count as a created user; the verify button stays disabled until a
			// code is typed.
			if((apm.lastRequest.response.status == 200) || (apm.lastRequest.response.status == 201))
			{
				apm.checkRegistrationStatus();
				NGUITools.SetActive(RegistrationWaiting, false);
				NGUITools.SetActive(RegistrationVerify, true);
				buttonSubmitVerify.isEnabled = false;
			}else
			{
				// Back to the number entry, to submit again
				NGUITools.SetActive(RegistrationWaiting, false);
				NGUITools.SetActive(RegistrationEnter, true);
			}

		}

	   public void OnNextButton()
		{		
			StartCoroutine("SubmitVerify");

		}

		IEnumerator SubmitVerify()
		{
			// Uses the number SubmitUser stored under UserMIN, not the entry fields.
			userNumber = GameMgr.GetUDM().GetString("UserMIN", string.Empty);
			verifyCode = verifyLabel.text;

			TorveTix.Instance.apiVerifyUser(userNumber, verifyCode);

			NGUITools.SetActive(RegistrationVerify, false);
			NGUITools.SetActive(RegistrationWaiting, true);

			while (TorveTix.Instance.hasPendingRequests()) {
				yield return new WaitForSeconds(3f);
			}
			
			NGUITools.SetActive(RegistrationWaiting, false);
			NGUITools.SetActive(RegistrationVerify, true);

			if(TorveTix.Instance.lastRequest.response.status == 200)
			{
				OnVerificationSuccess();
			}else
			{
				OnVerificationFail();
			}

		}


		
		public void OnVerificationFail()
		{
			UIMgr uIMgr = GameMgr.Instance.GetUIMgr();
			uIMgr.ShowUI("UIVerificationFailed");
		}
		
		public void OnVerificationSuccess()
		{
			TorveTix apm = TorveTix.Instance;
			UIMgr uIMgr = GameMgr.Instance.GetUIMgr();

			// A FacebookLoginState other than 2 goes to the Facebook gate first; otherwise a
			// never-subscribed user goes to the subscription gate, and a returning subscriber is
			// marked subscribed and synced.
			if(PlayerPrefs.GetInt("FacebookLoginState") != 2)
			{
				uIMgr.HideUI("UIGateRegistration_Lantevia");
				uIMgr.ShowUI("UIGateFB_Lantevia");
			}else if(!apm.userPreviouslySubscribed)
			{
				uIMgr.HideUI("UIGateRegistration_Lantevia");
				uIMgr.ShowUI("UIGateSubscription_Lantevia");
			}else
			{	
				uIMgr.HideUI ("UIGateRegistration_Lantevia");
				TorveTix.Instance.setAsSubscribed(true);
				TorveTix.Instance.SyncPlayerData();
			}
		}

		//On Clicking ReSend Verification
		public void OnResendVerification()
		{
			StartCoroutine("ResendVerification");
		}
		
		
		/// <summary>
		/// Re-sends the SMS to the saved number and returns to the verify panel once requests
		/// finish, whatever the response status.
		/// </summary>
		IEnumerator ResendVerification()
		{
			userNumber = GameMgr.GetUDM().GetString("UserMIN", string.Empty);
			
			TorveTix.Instance.apiSendVerificationSMS(userNumber);
			NGUITools.SetActive(RegistrationVerify, false);
			NGUITools.SetActive(RegistrationWaiting, true);
			
			while (TorveTix.Instance.hasPendingRequests()) {
				yield return new WaitForSeconds(3f);
			}


			NGUITools.SetActive(RegistrationWaiting, false);
			NGUITools.SetActive(RegistrationVerify, true);
		}


		public void OnBackButton()
		{
			NGUITools.SetActive(RegistrationVerify, false);
			NGUITools.SetActive(RegistrationEnter, true);
		}



    }
}
