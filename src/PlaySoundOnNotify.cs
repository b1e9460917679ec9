using UnityEngine;

namespace LORVINEX
{
	/// <summary>
	/// Plays a sound effect whenever a chosen notification is posted.
	/// </summary>
	public class PlaySoundOnNotify : ALTBehaviour
	{
		public string comment;
		public NotifyType notify;
		
		// if true, will check if the notify data has a gameobject that is us
		// if false, will make no checks on the notified data
		public bool checkThisGameObject;
		public InfoClip clip;
		
		void OnEnable()
		{
			NotifyMgr mgr = GetNotifyMgr();
			
			if( mgr == null )
				return;
			
			mgr.AddListener( notify, OnEvent );
		}
		
		void OnDisable()
		{
			NotifyMgr mgr = GetNotifyMgr();
			
			if( mgr == null )
				return;
			
			mgr.RemoveListener( notify, OnEvent );
		}
		
		void OnEvent( Notify n )
		{
			if( GetAudioMgr() == null )
				return;
			
			if( checkThisGameObject )
			{
				// With checking on, an event that carries no "gameobject" entry still plays the
				// sound; only a different object suppresses it.
				if( n != null && n.data != null && n.data.ContainsKey( "gameobject" ) )
				{
					GameObject go = (GameObject)n.data["gameobject"];
					
					if( gameObject != go )
						return;
				}
			}
			
			GetAudioMgr().PlaySFX( clip );
		}
	}
}
