/*
 * Web view preset to the winners page; a "url" show parameter overrides it.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX {
	public class UIWinnersList : UIWebView {
		public override void Show(Hashtable param)
		{
			url = "http://content.example/LORVINEX/winners.html";
			base.Show(param);
		}
	}
}
