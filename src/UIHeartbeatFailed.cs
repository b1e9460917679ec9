/*
 * Heartbeat-failure dialog; its confirm button quits the application.
 */
using UnityEngine;

namespace LORVINEX {
	public class UIHeartbeatFailed : UIBase {
		public void OnYesBtn()
		{
			Application.Quit();
		}
	}
}
