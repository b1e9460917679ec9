/*
 * Loads scene _Main when GameMgr has no instance, then destroys this object.
 */
using UnityEngine;

namespace LORVINEX
{
	public class LoadMainScene : ALTBehaviour
	{ 	
		void Awake()
		{
			if( GameMgr.Instance == null )
			{
				Application.LoadLevel( "_Main" );
			}
				
			Destroy( this.gameObject );
		}
	}
}
