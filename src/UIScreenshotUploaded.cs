/*
 * Screenshot-uploaded dialog; pressing its confirm button quits the application.
 */
using UnityEngine;

namespace LORVINEX {
	public class UIScreenshotUploaded : UIBase {
		public void OnYesBtn()
		{
			Application.Quit();
		}
	}
}
