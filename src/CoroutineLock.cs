using UnityEngine;

namespace LORVINEX {
	/// <summary>
	/// Static flag shared by all instances: set on construction, cleared when the last holder
	/// still alive is disposed (a using block ends), or finalized if it never was.
	/// </summary>
	public class CoroutineLock : System.IDisposable {

		public static bool isLocked = false;
		private static int holders = 0;
		private bool disposed = false;

		public CoroutineLock() {
			holders++;
			isLocked = true;
		}

		public void Dispose() {
			if (disposed)
				return;
			disposed = true;
			isLocked = --holders > 0;
		}

		~CoroutineLock() {
			Dispose();
		}

	}
}
