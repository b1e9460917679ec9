/*
 * Behaviour holding an InfoRunMode array; InfoClip pairs an audio clip with a volume.
 */
using UnityEngine;

namespace LORVINEX {
	[System.Serializable]
	public class InfoClip {
		public AudioClip clip;
		public float volume = 1.0f;
	}

	public class DataVehicleMode : ALTBehaviour {
		public InfoRunMode[] infos;

		public DataVehicleMode() {

		}
	}
}
