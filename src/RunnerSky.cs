using UnityEngine;
using System.Collections;

namespace LORVINEX {
	/// <summary>
	/// The vehicle of the sky plane: flies right at horzSpeed, rises while the jump input is held
	/// and sinks otherwise. It lasts timeLimit seconds, or less when damage (counted by
	/// UIVehicleTimer) ends it, then posts VehiclePlayerDead so the run goes back to the ground.
	/// </summary>
	public class RunnerSky : RunnerController {
		public float horzSpeed = 8f;
		public float vertSpeed = 6f;
		[Tooltip("Lowest and highest flight, from the height at Init")]
		public MinMaxF heightRange = new MinMaxF(-3f, 3f);
		public float timeLimit = 10f;

		float baseY;
		bool isStarted;
		bool isStopped;
		bool isDead;

		public override void OnEnable() {
			base.OnEnable();
			plane = RunnerPlane.Sky;
			NotifyMgr nm = GetNotifyMgr();
			if (nm != null) {
				nm.AddListener(NotifyType.VehicleEndReached, OnVehicleEndReached);
				nm.AddListener(NotifyType.RunCollectCoin, OnCollectCoin);
				nm.AddListener(NotifyType.PowerUpCollect, OnPowerUpCollect);
			}
		}

		public override void OnDisable() {
			base.OnDisable();
			NotifyMgr nm = GetNotifyMgr();
			if (nm != null) {
				nm.RemoveListener(NotifyType.VehicleEndReached, OnVehicleEndReached);
				nm.RemoveListener(NotifyType.RunCollectCoin, OnCollectCoin);
				nm.RemoveListener(NotifyType.PowerUpCollect, OnPowerUpCollect);
			}
		}

		void Update() {
			if (!isStarted || isStopped || isDead)
				return;

			UpdateInput();
			UpdateTimeInUse();
			UpdateDistance();
			UpdateSection();
			UpdateBoosts();
			UpdatePowerUp();

			float velY = jumpBtn != ButtonState.Released ? vertSpeed : -vertSpeed;
			float y = transform.position.y - baseY;
			if ((velY > 0 && y >= heightRange.max) || (velY < 0 && y <= heightRange.min))
				velY = 0;
			rigidbody2D.velocity = new Vector2(horzSpeed, velY);

			if (timeInUse >= timeLimit)
				SetDying();
		}

		public override void Init() {
			base.Init();
			baseY = transform.position.y;
			isStarted = false;
			isStopped = false;
			isDead = false;
		}

		/// <summary>
		/// Each switch to the sky starts a new flight with the full time.
		/// </summary>
		public override void StartRun() {
			base.StartRun();
			timeInUse = 0;
			isStarted = true;
			isStopped = false;
			isDead = false;
		}

		public override bool IsRunStarted() {
			return isStarted;
		}

		public override bool IsDead() {
			return isDead;
		}

		public override bool IsDying() {
			return isDead;
		}

		public override bool IsStop() {
			return isStopped;
		}

		protected override void SetStop() {
			isStopped = true;
			rigidbody2D.velocity = Vector2.zero;
		}

		public override void SetDying() {
			if (isDead)
				return;
			isDead = true;
			rigidbody2D.velocity = Vector2.zero;

			Hashtable data = new Hashtable();
			data.Add("runnerplane", plane);
			GetNotifyMgr().PostNotify(NotifyType.VehiclePlayerDead, this, data);
		}

		protected override void NotifyRunOneMeter() {
			base.NotifyRunOneMeter();
			UserDataMgr.AddToPrefsInt("RunPlayerDistance");
		}

		void UpdatePowerUp() {
			if (powerUpName == string.Empty)
				return;

			float prev = powerUpTime;
			powerUpTime -= Time.deltaTime;
			PowerUpController puc = powerUpGo != null ? powerUpGo.GetComponent<PowerUpController>() : null;
			if (puc != null)
				puc.UpdateTime(powerUpTime);

			if (GetAudioMgr() != null && prev > powerupFadeStart && powerUpTime <= powerupFadeStart)
				GetAudioMgr().PlaySFX(clipPowerUpFade);
			if (powerUpTime > 0)
				return;
			if (GetAudioMgr() != null)
				GetAudioMgr().PlaySFX(clipPowerUpEnd);
			ResetPowerUp();
		}

		void OnVehicleEndReached(Notify n) {
			if (isStarted)
				SetDying();
		}

		/// <summary>
		/// Coins taken in flight count as coins from the sky, at the same gold per coin as
		/// CoinCollect pays.
		/// </summary>
		void OnCollectCoin(Notify n) {
			GSRun gs = GetGSRun();
			if (gs != null && isStarted && !isDead)
				gs.AddCoinsFromSky(int.Parse(LiveOpsUtil.Instance.GetSwrveGameConfigAttribute("GoldPerCoin", "1")));
		}

		void OnPowerUpCollect(Notify n) {
			if (n.data.ContainsKey("name") && n.data.ContainsKey("duration"))
				SetPowerUp((string)n.data["name"], (float)n.data["duration"]);
		}
	}
}
