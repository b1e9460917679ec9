/*
 * Mirrors loading progress onto the UIProgressBar on this object. While enabled, it listens for
 * LoadUpdateProgress and PreRunProgress notifications and copies each one's progress value into
 * the bar.
 */
using UnityEngine;

namespace LORVINEX
{
	public class LoadingProgress : ALTBehaviour
	{
		UIProgressBar progBar; // attach with logic in inspector
		
		void Start()
		{
			progBar = this.gameObject.GetComponent<UIProgressBar>();
		}
		
		void OnEnable()
		{
			if( GetNotifyMgr() != null )
			{
				GetNotifyMgr().AddListener( NotifyType.LoadUpdateProgress, OnLoadProgressChanged );
				GetNotifyMgr().AddListener( NotifyType.PreRunProgress, OnLoadProgressChanged );
			}
		}
		
		void OnDisable()
		{
			if( GetNotifyMgr() != null )
			{
				GetNotifyMgr().RemoveListener( NotifyType.LoadUpdateProgress, OnLoadProgressChanged );
				GetNotifyMgr().RemoveListener( NotifyType.PreRunProgress, OnLoadProgressChanged );
			}
		}
		
		void Update()
		{
		
		}
		
		void OnLoadProgressChanged( Notify n )
		{
			// OnEnable can run before Start fetches the bar, so notifications that arrive in that
			// gap are dropped.
			if( progBar == null )
				return;
			
			// this notification will always have a named member progress
			if( n.data.ContainsKey( "progress" ) )
			{
				// The unboxing cast needs a boxed float; a boxed double or int throws
				// InvalidCastException.
				progBar.value = (float)n.data["progress"];
			}
		}
	}
}
