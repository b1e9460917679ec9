using UnityEngine;

namespace LORVINEX {
	/// <summary>
	/// Waits until the player comes within sqrt(sqrDistance), then runs left toward it.
	/// </summary>
	public class EnemyRun : EnemyMovement {
		public float speed = 3f;
		[Tooltip("Squared distance to the player at which the run starts")]
		public float sqrDistance = 100f;
		public AudioClip clipRun;

		protected bool isRunning;
		protected Transform target;

		public override bool IsMoving() {
			return isRunning;
		}

		public virtual void Update() {
			GameObject player = GameMgr.Instance != null ? GameMgr.Instance.GetPlayerGO() : null;
			target = player != null ? player.transform : null;
			CheckTarget(target != null ? target.position - transform.position : Vector3.zero);

			if (isRunning)
				transform.position += new Vector3(-speed * Time.deltaTime, 0, 0);
		}

		/// <summary>
		/// With no player to wait for, it runs at once.
		/// </summary>
		public virtual void CheckTarget(Vector3 delta) {
			if (isRunning)
				return;
			if (target == null || delta.sqrMagnitude <= sqrDistance) {
				isRunning = true;
				PlayLoopingSfx();
			}
		}

		protected void PlayLoopingSfx() {
			AudioMgr am = GetAudioMgr();
			if (am == null || !am.IsSfxEnabled() || audio == null || clipRun == null)
				return;
			audio.clip = clipRun;
			audio.loop = true;
			audio.Play();
		}
	}
}
