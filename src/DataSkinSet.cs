using UnityEngine;

namespace LORVINEX {
	/// <summary>
	/// One skin of a SkinController: the parts shown while the set named SetName is worn.
	/// </summary>
	[System.Serializable]
	public class DataSkinSet {
		public string SetName;
		public SkinType SkinType;
		public GameObject[] SkinParts;
	}
}
