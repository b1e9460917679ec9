using UnityEngine;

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
		bool isFlying;

		public override void OnEnable() {
			base.OnEnable();
			plane = RunnerPlane.Sky;
			NotifyMgr nm = GetNotifyMgr();
			if (nm != null) {
				nm.AddListener(NotifyType.VehicleEndReached, OnVehicleEndReached);
				nm.AddListener(NotifyType.RunCollectCoin, OnCollectCoin);
			}
		}

		public override void OnDisable() {
			base.OnDisable();
			NotifyMgr nm = GetNotifyMgr();
			if (nm != null) {
				nm.RemoveListener(NotifyType.VehicleEndReached, OnVehicleEndReached);
				nm.RemoveListener(NotifyType.RunCollectCoin, OnCollectCoin);
			}
		}

		void Update() {
			if (!isFlying)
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
			isFlying = false;
		}

		/// <summary>
		/// Each switch to the sky starts a new flight with the full time.
		/// </summary>
		public override void StartRun() {
			base.StartRun();
			timeInUse = 0;
			isFlying = true;
		}

		protected override void SetStop() {
			isFlying = false;
			rigidbody2D.velocity = Vector2.zero;
		}

		public override void SetDying() {
			if (!isFlying)
				return;
			SetStop();
			GetNotifyMgr().PostNotify(NotifyType.VehiclePlayerDead, this);
		}

		void OnVehicleEndReached(Notify n) {
			SetDying();
		}

		/// <summary>
		/// Coins taken in flight count as coins from the sky, at the same gold per coin as
		/// CoinCollect pays.
		/// </summary>
		void OnCollectCoin(Notify n) {
			if (isFlying)
				GetGSRun().AddCoinsFromSky(int.Parse(LiveOpsUtil.Instance.GetSwrveGameConfigAttribute("GoldPerCoin", "1")));
		}
	}
}
