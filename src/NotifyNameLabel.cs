/*
 * Shows a localized name on this object's UILabel whenever the inspector-chosen notification is
 * posted with a "name" entry, and listens only while enabled.
 */
using UnityEngine;

namespace LORVINEX
{
	[RequireComponent( typeof( UILabel ) )]
	public class NotifyNameLabel : ALTBehaviour
	{
		public NotifyType notifyType;
		
		UILabel label;
		
		void OnEnable()
		{
			NotifyMgr mgr =  GetNotifyMgr();
			
			if( mgr != null )
				mgr.AddListener( notifyType, OnNotifyEvent );
		}
		
		void OnDisable()
		{
			NotifyMgr mgr =  GetNotifyMgr();
			
			if( mgr != null )
				mgr.RemoveListener( notifyType, OnNotifyEvent );
		}
		
		public void OnNotifyEvent( Notify n )
		{
			if( n == null )
				return;
			
			if( n.data == null )
				return;
			
			if( !n.data.Contains( "name" ) )
				return;
			
			// The label is looked up on the first event and then cached.
			if( label == null )
				label = gameObject.GetComponent<UILabel>();
			
			if( label == null )
				return;
			
			string s = (string)n.data["name"];
			string translation = I2.Loc.LocalizationManager.GetTermTranslation( s, false );
			
			// If I2 Localization has no translation, the raw key is shown instead.
			if( string.IsNullOrEmpty( translation ) )
			{
				translation = s;
			}
			
			label.text = translation;
		}
	}
}
