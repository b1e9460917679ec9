/*
 * Asset listing local notification texts, each entry holding a name, a title and body text.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LORVINEX {
	[System.Serializable]
	public class ResourcesLocalNotif : ScriptableObject {
		[System.Serializable]
		public class NotifData {
			public string name;
			public string title;
			public string text;
		}

		public List<NotifData> notifSet = new List<NotifData>();
	}
}
