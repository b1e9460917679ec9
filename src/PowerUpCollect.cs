/*
 * Handles picking up a power-up. On the first 2D trigger contact with an object tagged Player, it
 * plays the Get animation and sends the attached AudioSource clip to the audio manager. It then
 * finds the InfoPowerUp whose object name matches this one and posts PowerUpCollect with the
 * trimmed name and duration. Update destroys the object once the Collect animation reports
 * playing.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX
{
	public class PowerUpCollect : ALTBehaviour
	{
		bool isCollected = false;
		
		void Start()
		{
			Util.SetAnimation( this.gameObject, "Idle" );
		}
		
		void Collect()
		{
			Util.Log( this.GetType().Name + "::" + ( System.Reflection.MethodBase.GetCurrentMethod().Name ) );
			
			Util.SetAnimation( this.gameObject, "Get" );
			
			// play taken sfx here
			if( GetAudioMgr() != null )
			{
				if( audio != null && audio.clip != null )
				{
					GetAudioMgr().PlaySFX( audio.clip, audio.volume );
				}
			}
			
			string thisName = this.name;
			
			// Instantiated copies carry a "(Clone)" suffix; stripping it lets the name match the
			// data entry, so "PowerUp_X(Clone)" becomes "PowerUp_X".
			thisName = thisName.Replace( "(Clone)", string.Empty );
			
			DataPowerUp dataPowerUp = GameMgr.Instance.GetDataPowerUp();
			
			if( !dataPowerUp )
				return;
			
			foreach( InfoPowerUp info in dataPowerUp.infos )
			{
				if( info.obj == null )
					continue;
				
				// The names are compared ignoring case under the current culture.
				if( string.Compare( info.obj.name, thisName, System.StringComparison.CurrentCultureIgnoreCase ) != 0 )
					continue;
				
				Util.Log( info.obj.name + " " + info.duration );
				
				// Dropping the prefix leaves the localization key, so "PowerUp_X" becomes "X".
				thisName = thisName.Replace( "PowerUp_", string.Empty );
				
				Hashtable data = new Hashtable();
				data.Add( "name", thisName ); // current i18n key
				data.Add( "duration", info.duration );
				
				GetNotifyMgr().PostNotify( NotifyType.PowerUpCollect, this, data );
				
				// Only the first matching entry posts a notification.
				break;
			}
		}
		
		// Update is called once per frame
		void Update()
		{
			if( Util.IsAnimationPlaying( this.gameObject, "Collect" ) )
				Destroy( this.gameObject );
			
		}

		void OnTriggerEnter2D( Collider2D col )
		{
			if( isCollected )
				return;
			
			if( col && col.gameObject && col.gameObject.tag == "Player" )
			{
				Collect();
				
				// Marked after Collect so that later contacts, including ones from the same
				// player, are ignored.
				isCollected = true;
			}
		}
	}
}
