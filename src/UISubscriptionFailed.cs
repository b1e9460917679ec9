/*
 * Shown when subscription fails; its confirm button quits the application.
 */
using UnityEngine;

namespace LORVINEX {
	public class UISubscriptionFailed : UIBase {
		public void OnYesBtn()
		{
			Application.Quit();
		}
	}
}
