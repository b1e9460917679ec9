using UnityEngine;

namespace LORVINEX {
	/// <summary>
	/// Marks an object for ResourcesData, listed under its type.
	/// </summary>
	public class SaveToResources : MonoBehaviour {
		public ResourcesType type;
	}
}
