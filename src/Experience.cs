using UnityEngine;

namespace LORVINEX {
	/// <summary>
	/// Marks an enemy as worth experience; previews remove it.
	/// </summary>
	public class Experience : MonoBehaviour {
	}
}
