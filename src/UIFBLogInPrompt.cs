/*
 * On show, fills the prize label from the fbConnect value of the Constants resource, skipped if
 * label, asset or value is missing; confirming quits the application.
 */
using UnityEngine;
using System.Collections;


namespace LORVINEX {
	public class UIFBLogInPrompt : UIBase {

		public UILabel prizeLabel;

		
		public void OnYesBtn()
		{
			Application.Quit();
		}

		public override void Show(Hashtable param)
		{
			base.Show(param);

			if(prizeLabel != null)
			{
				DataConstants constants = Resources.Load<DataConstants>("Constants");

				if(constants != null && constants.fbConnect != null)
				{
					prizeLabel.text = constants.fbConnect.ToString();
				}
			}
		}
	}
}
