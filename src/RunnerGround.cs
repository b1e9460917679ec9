using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LORVINEX {
	/// <summary>
	/// The sentai on the ground: runs right, jumps and double-jumps on its own arc and lands back
	/// on the height it started from.
	/// </summary>
	public class RunnerGround : RunnerController {
		public List<DistanceSpeed> speedSet = new List<DistanceSpeed>();
		public float speedCurrent = 4f;
		public float jumpSpeed = 12f;
		public float doubleJumpSpeed = 10f;
		public float gravity = 35f;
		[Tooltip("Seconds from RunPlayerDying to RunPlayerDead")]
		public float dyingTime = 1.5f;
		public float headStartSpeed = 20f;
		[Tooltip("Tagged HeadstartCollider, shown only during a head start")]
		public GameObject goHeadStart;
		public Animator runnerAnimator;

		Vector3 startPos;
		float groundY;
		float velY;
		int jumpCount; // 0 on the ground, 1 after a jump, 2 after a double jump
		float headStartEnd;
		bool isHeadStart;
		bool isStarted;
		bool isStopped;
		bool isDying;
		bool isDead;
		Counter dyingCounter = new Counter();
		string currAnim = string.Empty;

		public override void OnEnable() {
			base.OnEnable();
			plane = RunnerPlane.Ground;
			NotifyMgr nm = GetNotifyMgr();
			if (nm != null) {
				nm.AddListener(NotifyType.RunPlayerStartRun, OnRunPlayerStartRun);
				nm.AddListener(NotifyType.RunPitKillPlayer, OnHazardKillPlayer);
				nm.AddListener(NotifyType.PlayerRevive, OnPlayerRevive);
			}
		}

		public override void OnDisable() {
			base.OnDisable();
			NotifyMgr nm = GetNotifyMgr();
			if (nm != null) {
				nm.RemoveListener(NotifyType.RunPlayerStartRun, OnRunPlayerStartRun);
				nm.RemoveListener(NotifyType.RunPitKillPlayer, OnHazardKillPlayer);
				nm.RemoveListener(NotifyType.PlayerRevive, OnPlayerRevive);
			}
		}

		void Update() {
			if (isStopped || isDead)
				return;

			if (isDying) {
				dyingCounter.Update(Time.deltaTime);
				if (dyingCounter.IsReady()) {
					SetDead();
					return;
				}
			}
			else if (!isStarted)
				return;
			else {
				UpdateInput();
				UpdateDistance();
				UpdateSection();
				UpdateBoosts();
				UpdatePowerUp();
				speedCurrent = GetSpeedCurrent(speedSet, startPos);
				if (isHeadStart && transform.position.x >= headStartEnd)
					EndHeadStart();
			}

			// The arc: falls while in the air and lands back on the ground height.
			if (jumpCount > 0) {
				velY -= gravity * Time.deltaTime;
				Vector3 pos = transform.position;
				if (velY <= 0 && pos.y <= groundY) {
					pos.y = groundY;
					transform.position = pos;
					velY = 0;
					jumpCount = 0;
					if (!isDying)
						SetAnim("Run");
				}
			}

			float velX = isDying ? 0 : (isHeadStart ? headStartSpeed : speedCurrent);
			rigidbody2D.velocity = new Vector2(velX, velY);
		}

		public void InitStartPos() {
			startPos = transform.position;
			groundY = startPos.y;
		}

		/// <summary>
		/// Falls from the top of a jump, as when dropped from the sky; a double jump is still left.
		/// </summary>
		public void SetJumpPeakState() {
			velY = 0;
			jumpCount = 1;
			SetAnim("Jump");
		}

		public void SetGOPlayerSprite(GameObject go) {
			goPlayerSprite = go;
			if (currAnim != string.Empty)
				Util.SetAnimation(goPlayerSprite, currAnim);
		}

		public override void Init() {
			base.Init();
			EndHeadStart();
			InitStartPos();
			velY = 0;
			jumpCount = 0;
			isStarted = false;
			isStopped = false;
			isDying = false;
			isDead = false;
			rigidbody2D.velocity = Vector2.zero;
			SetAnim("Idle");
		}

		/// <summary>
		/// Also the restart after a revive or a return from the sky.
		/// </summary>
		public override void StartRun() {
			base.StartRun();
			isStarted = true;
			isStopped = false;
			isDying = false;
			isDead = false;
			SetAnim(jumpCount > 0 ? "Jump" : "Run");

			float dist = GetBoostHeadStartDist();
			if (dist > 0 && !isHeadStart) {
				isHeadStart = true;
				headStartEnd = transform.position.x + dist;
				if (goHeadStart != null)
					goHeadStart.SetActive(true);
				GetNotifyMgr().PostNotify(NotifyType.RunHeadStartBegin, this);
			}
		}

		void EndHeadStart() {
			if (!isHeadStart)
				return;
			isHeadStart = false;
			if (goHeadStart != null)
				goHeadStart.SetActive(false);
			GetNotifyMgr().PostNotify(NotifyType.RunHeadStartEnd, this);
		}

		public override void JumpButtonPressed() {
			base.JumpButtonPressed();
			if (jumpBtn != ButtonState.Pressed)
				return;

			if (jumpCount == 0) {
				velY = jumpSpeed;
				jumpCount = 1;
				SetAnim("Jump");
				GetGSRun().IncrementJump();
			}
			else if (jumpCount == 1) {
				velY = doubleJumpSpeed;
				jumpCount = 2;
				SetAnim("DoubleJump");
				GetGSRun().IncrementDoubleJump();
			}
		}

		public override bool IsShielded() {
			return isHeadStart || powerUpName == "Shield";
		}

		public override bool IsDead() {
			return isDead;
		}

		public override bool IsDying() {
			return isDying;
		}

		protected override void SetStop() {
			isStopped = true;
			rigidbody2D.velocity = Vector2.zero;
		}

		public override void OnEndReached(Notify n) {
			base.OnEndReached(n);
			SetStop();
		}

		/// <summary>
		/// Posts RunPlayerDying now and RunPlayerDead after dyingTime, once per death.
		/// </summary>
		public override void SetDying() {
			isDying = true;
			rigidbody2D.velocity = new Vector2(0, velY);
			EndHeadStart();
			SetAnim("Death");
			GetAudioMgr().PlaySFX(clipDeath);

			Hashtable data = new Hashtable();
			data.Add("runnerplane", plane.ToString());
			GetNotifyMgr().PostNotify(NotifyType.RunPlayerDying, this, data);
			dyingCounter.SetLimit(dyingTime);
		}

		void SetDead() {
			isDying = false;
			isDead = true;
			rigidbody2D.velocity = Vector2.zero;

			Hashtable data = new Hashtable();
			// A revive boost gets the runner back up, as a paid revive does, instead of the death.
			foreach (RunBoostLogic rbl in boostSet) {
				if (!rbl.IsDone() && rbl.CanRevive(this)) {
					data.Add("state", "run");
					GetNotifyMgr().PostNotify(NotifyType.PlayerRevive, this, data);
					return;
				}
			}
			data.Add("runnerplane", plane);
			GetNotifyMgr().PostNotify(NotifyType.RunPlayerDead, this, data);
		}

		// A revived runner gets back up where it fell, behind the shield it has after a drop from the sky, so the
		// hazard or pit it fell in does not take it again at once.
		void OnPlayerRevive(Notify n) {
			if (GameMgr.Instance.GetPlayerGO() == gameObject)
				SetShieldFromSky();
		}

		void OnRunPlayerStartRun(Notify n) {
			if (n.data["controller"] as RunnerController == this)
				StartRun();
		}

		void SetAnim(string anim) {
			currAnim = anim;
			Util.SetAnimation(goPlayerSprite, anim);
		}
	}
}
