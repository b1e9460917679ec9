/*
 * Shown after the terms are sent; confirming quits the application.
 */
using UnityEngine;

namespace LORVINEX {
	public class UITOCSent : UIBase {
		public void OnYesBtn()
		{
			Application.Quit();
		}
	}
}
