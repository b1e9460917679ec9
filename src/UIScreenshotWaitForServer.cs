/*
 * Screenshot server-wait dialog whose confirm button quits the application.
 */
using UnityEngine;

namespace LORVINEX {
	public class UIScreenshotWaitForServer : UIBase {
		public void OnYesBtn()
		{
			Application.Quit();
		}
	}
}
