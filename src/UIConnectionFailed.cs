/*
 * Connection-failure dialog whose confirm button quits the application.
 */
using UnityEngine;

namespace LORVINEX {
	public class UIConnectionFailed : UIBase {
		public void OnYesBtn()
		{
			Application.Quit();
		}
	}
}
