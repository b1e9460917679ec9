using UnityEngine;

namespace LORVINEX {
	/// <summary>
	/// Static flag shared by all instances: set on construction, cleared on finalization.
	/// </summary>
	public class CoroutineLock {

		public static bool isLocked = false;

		public CoroutineLock() {
			isLocked = true;
		}

		~CoroutineLock() {
			isLocked = false;
		}

	}
}
