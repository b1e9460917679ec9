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
			Hashtable data = new Hashtable();
			data.Add("name", base.gameObject.name);
			data.Add("gameobject", base.gameObject);
			this.GetNotifyMgr().PostNotify(this.notifyType, this, data);
			Util.Log(string.Concat("posted notify ", data.ToString()));
		}
	}
}
