using UnityEngine;
using System.Collections;

namespace LORVINEX {
	public class UIWebView : UIBase {
		private UniWebView webView;
		public string url = string.Empty;
		private string urlFinal = string.Empty;

		public override void Show(Hashtable param)
		{

			if(param != null && param.ContainsKey("url"))
			{
				urlFinal = (string)param["url"];
			}

			base.Show(param);
		}

		public override void OnFinishedShow()
		{
			base.OnFinishedShow();
			
	        if (string.IsNullOrEmpty(urlFinal))
			{
				urlFinal = url;
			}

			webView = GetComponentInChildren<UniWebView>();
			if (webView != null)
			{
				if (string.IsNullOrEmpty(urlFinal))
				{
					#if DEBUG
					Debug.LogWarning ("[" + name + "] No URL.");
					#endif
				}
				else
				{
					webView.url = urlFinal;
			        
					webView.Load();
				}
			}
			else
			{
				#if DEBUG
				Debug.LogWarning ("[" + name + "] No GameWebView");
				#endif
			}
		}

		public override void Hide()
		{
			if (webView != null)
			{
				webView.Hide();
			}
			urlFinal = string.Empty;
			base.Hide();
		}
	}
}
