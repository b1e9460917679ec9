using System.Collections;
using UnityEngine;
namespace LORVINEX
{
	/// <summary>
	/// Sends its notifyType through NotifyMgr when clicked, with this object's name and GameObject
	/// in the table.
	/// </summary>
	public class UIClickNotify : ALTBehaviour
	{
		
		public NotifyType notifyType;

		 
		public UIClickNotify()
		{
		}

		
		public void OnClick()
		{
			Hashtable hashtables = new Hashtable();
			hashtables.Add("name", base.gameObject.name);
			hashtables.Add("gameobject", base.gameObject);
			this.GetNotifyMgr().PostNotify(this.notifyType, this, hashtables);
			Util.Log(string.Concat("posted notify ", hashtables.ToString()));
		}
	}
}
