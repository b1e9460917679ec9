/*
 * Facebook login success dialog; confirming quits the application.
 */
using UnityEngine;

namespace LORVINEX {
	public class UIFBLogInSuccessPrompt : UIBase {
		public void OnYesBtn()
		{
			Application.Quit();
		}
	}
}
