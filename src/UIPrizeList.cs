/*
 * Web view preset to the prize page; a "url" show parameter still overrides it.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX {
	public class UIPrizeList : UIWebView {
		public override void Show(Hashtable param)
		{
			url = "http://content.example/LORVINEX/prize.html";
			base.Show(param);
		}
	}
}
