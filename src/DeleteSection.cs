/*
 * Destroys its own GameObject once the main camera has passed it: at most once per second, it
 * checks whether the camera's x exceeds the section's x plus the collider width by more than 10
 * units, then schedules destruction.
 */
using UnityEngine;

namespace LORVINEX {
	public class DeleteSection : ALTBehaviour {
		private bool signalDelete;
		private BoxCollider2D boxCollider;
		private Counter interval = new Counter(1f); // update once per sec

		private void Start() {
			this.boxCollider = this.gameObject.GetComponent<BoxCollider2D>();

			this.interval.ForceReady(); // ready to go
		}

		private void Update() {
			// Delete once, only once
			if (this.signalDelete) {
				return;
			}

			if (Camera.main == null) {
				return;
			}

			this.interval.Update(Time.deltaTime);
			if (!this.interval.IsReady()) {
				return;
			}
			this.interval.Reset();

			Transform camTransform = Camera.main.transform;
			if (camTransform.position.x > this.transform.position.x) {
				// Without a BoxCollider2D, the section is never destroyed.
				if (this.boxCollider != null) {
					Vector3 pos = this.transform.position;
					pos.x += this.boxCollider.size.x;

					if (camTransform.position.x - 10 > pos.x) {
						GameObject.Destroy(this.gameObject, 0.1f);
						signalDelete = true;
					}
				}
			}
		}
	}
}
