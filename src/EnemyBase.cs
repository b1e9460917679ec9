/*
 * Run-mode enemy: touching the run player posts RunEnemyKillPlayer, and OnDeath plays the death
 * sound and animation, shows the score as floating text and adds it as coins. A child named
 * "Sprite" with an Animator drives the death animation, and Update destroys the object as soon as
 * that Animator's base layer is in a state named "Dead".
 */
using UnityEngine;

namespace LORVINEX {
	public class EnemyBase : ALTBehaviour {
		private bool killNotified;
		private bool isDead;

		/// <summary>
		/// Added as coins and shown as text when OnDeath finds a ScoreText object; defaults to 50.
		/// </summary>
		private int score = 50;
		private bool killIfJumpedOver = true;

		public bool runToPlayer = true;

		public float runToPlayerDistance = 20;
		public float speedLimit = 10;

		private void OnEnable() {
			NotifyMgr nm = GetNotifyMgr();
			if (nm != null) {
				nm.AddListener(NotifyType.RunPlayerDying, OnPlayerDying);
			}
		}
		
		private void OnDisable() {
			NotifyMgr nm = GetNotifyMgr();
			if (nm != null) {
				nm.RemoveListener(NotifyType.RunPlayerDying, OnPlayerDying);
			}
		}
		
		public void SetScore(int s) {
			this.score = s;
		}

		/// <summary>
		/// Only takes effect if called before Start, which reads it once to show or hide the
		/// JumpTrigger child.
		/// </summary>
		public void SetKillIfJumpedOver(bool b) {
			this.killIfJumpedOver = b;
		}

		private bool IsDeadAnimationPlaying() {
			var childSprite = transform.Find("Sprite");
			if (!childSprite) {
				return false;
			}

			var childAnim = childSprite.GetComponent<Animator>();
			if (!childAnim) {
				return false;
			}

			if (childAnim.GetCurrentAnimatorStateInfo(0).IsName("Dead")) {
				return true;
			}

			return false;
		}

		private void Start() {
			var childJump = this.transform.Find("JumpTrigger");
			if (childJump) {
				if (childJump.gameObject) {
					childJump.gameObject.SetActive(this.killIfJumpedOver);
				}
			}

			killNotified = false;
		}

		private void Update() {
			if (IsDeadAnimationPlaying()) {
				GameObject.Destroy(gameObject);
			}
		}

		private void FixedUpdate() {
			GameObject player = GameMgr.Instance.GetPlayerGO("run");
			if (player == null) {
				return;
			}
		}

		public void OnDeath() {
			isDead = true;
			
			GameObject.Destroy(rigidbody2D);

			if (audio) {
				audio.PlayOneShot(audio.clip);
			}

			// Without a Sprite child or its Animator, the method stops here, so there is no
			// animation, no timed destroy, and no score or coins.
			var childSprite = transform.Find("Sprite");
			if (!childSprite) {
				return;
			}

			var childAnim = childSprite.GetComponent<Animator>();
			if (!childAnim) {
				return;
			}

			childAnim.Play("Death");

			// Destroys the object after 10 s even if Update never sees the "Dead" state.
			GameObject.Destroy(gameObject, 10f);

			GameObject goScoreText = GameObject.Find("ScoreText");
			if (goScoreText) {
				ScoreText scoreText = goScoreText.GetComponent<ScoreText>();
				scoreText.Spawn(this.transform.position, this.score.ToString());

				UserDataMgr udm = GetUserDataMgr();
				if (udm != null) {
					udm.AddCoins(this.score);
				}
			}
		}

		private void CollideWithPlayer(Collision2D col) {
			if (this.isDead) {
				return;
			}

			// Set after the first notify, so contact that lasts through OnCollisionStay2D does not
			// post again; it is only set when a NotifyMgr exists.
			if (this.killNotified) {
				return;
			}

			GameObject goPlayer = GameMgr.Instance.GetPlayerGO("run");
			if (goPlayer == null) {
				return;
			}

			if (col.gameObject == goPlayer) {
				NotifyMgr nm = GetNotifyMgr();
				if (nm != null) {
					nm.PostNotify(NotifyType.RunEnemyKillPlayer, this);
					killNotified = true;
				}

				if (rigidbody2D) {
					rigidbody2D.velocity = new Vector3();
				}
			}
		}

		private void OnCollisionEnter2D(Collision2D col) {
			this.CollideWithPlayer(col);
		}

		private void OnCollisionStay2D(Collision2D col) {
			this.CollideWithPlayer(col);
		}

		private void OnPlayerDying(Notify n) {

		}
	}
}
