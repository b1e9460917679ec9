/*
 * Shown when verification fails; its confirm button quits the application.
 */
using UnityEngine;

namespace LORVINEX {
	public class UIVerificationFailed : UIBase {
		public void OnYesBtn()
		{
			Application.Quit();
		}
	}
}
