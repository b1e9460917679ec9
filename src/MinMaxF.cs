using UnityEngine;

namespace LORVINEX {
	/// <summary>
	/// A float range set in the inspector.
	/// </summary>
	[System.Serializable]
	public class MinMaxF {
		public float min;
		public float max;

		public MinMaxF(float min, float max) {
			this.min = min;
			this.max = max;
		}

		public float GetRandom() {
			return Random.Range(min, max);
		}
	}
}
