using UnityEngine;

namespace LORVINEX {
	/// <summary>
	/// Marks a run section that carries tutorial text; a section without one hides the text shown.
	/// </summary>
	public class SectionTutorialText : MonoBehaviour {
	}
}
