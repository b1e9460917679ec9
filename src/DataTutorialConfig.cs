/*
 * Asset listing tutorials, each naming a prefs entry and whether that tutorial is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LORVINEX {
	public class DataTutorialConfig : ScriptableObject {
		public List<Info> tutorials = new List<Info>();

		[System.Serializable]
		public class Info {
			public string prefsName;
			public bool enabled;
		}
	}
}
