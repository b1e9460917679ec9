using UnityEngine;

namespace LORVINEX {
	/// <summary>
	/// Frame rate over unscaled time: Update counts frames and fps is recomputed every interval.
	/// </summary>
	public class FPSLogic {
		public float fps;

		private float interval;
		private float elapsed;
		private int frames;

		public void Start(float interval) {
			this.interval = interval;
			elapsed = 0.0f;
			frames = 0;
		}

		public void Update() {
			frames++;
			elapsed += Time.unscaledDeltaTime;
			if (elapsed >= interval) {
				fps = frames / elapsed;
				elapsed = 0.0f;
				frames = 0;
			}
		}
	}
}
