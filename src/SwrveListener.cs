using UnityEngine;
using Swrve.Messaging;

using System;

namespace LORVINEX
{
	/// <summary>
	/// Swrve Messaging listener for Unity. 
	/// It lets you control what happens when messages pop up and go down.
	/// </summary>
	public class SwrveListener : ALTBehaviour, ISwrveCustomButtonListener, ISwrveMessageListener  
	{
		private UICamera nguiCamera;

		// Use this for initialization
		void Start ()
		{
			// Set SwrveLog.Verbose to false in a production app
			SwrveLog.Verbose = false;
			SwrveComponent.Instance.SDK.GlobalMessageListener = this;
			SwrveComponent.Instance.SDK.GlobalCustomButtonListener = this;
		}
		
		// Update is called once per frame
		void Update ()
		{
		}

		public void OnShow(SwrveMessageFormat format) {
	        /* Your game should pause here if it needs to. 
	         * 
	         * Swrve will previously have paused all of its internal processes and 
	         * captured all of the screen touch events. 
	         * 
	         * Game logic can safely be paused here and some soft of pause overlay displayed. */
	        Time.timeScale = 0;
			
			// NGUI input is turned off while the message shows, so taps do not reach the UI behind
			// it. The camera is kept so OnDismiss re-enables the same one.
			if (UICamera.currentCamera != null)
			{
				nguiCamera = UICamera.currentCamera.GetComponent<UICamera>();
				if (nguiCamera != null)
				{
					nguiCamera.enabled = false;
				}
			}
	 
	     }
		
		public void OnShowing(SwrveMessageFormat format) {}
	
		public void OnDismiss(SwrveMessageFormat format) {
			// This always restores a time scale of 1, whatever it was before OnShow.
			Time.timeScale = 1;
			
			if (nguiCamera != null)
			{
				nguiCamera.enabled = true;
				nguiCamera = null;
			}
			
			/* Your game should resume here if it needs to. */
	    }
	    
	    public void OnAction(String customAction) {
			if(Util.StringCompare(customAction, "store", false) == 0)
			{
				if(GetUIMgr() != null)
					GetUIMgr().ShowUI("UIStoreChar");
			}
			else if(customAction != null && customAction.Length >= 4 && customAction.Substring(0, 4) == "http")
			{
				// Only actions beginning with lowercase "http" are opened. Actions other than
				// these two do nothing.
				Application.OpenURL(customAction);
			}
		}
	}
}
