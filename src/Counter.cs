namespace LORVINEX {
	/// <summary>
	/// Count-down timer: ready once Update has taken away limit seconds. SetLimit also restarts
	/// it; a plain new Counter() has limit 0 and is ready at once.
	/// </summary>
	public class Counter {
		private float limit;
		private float current;

		public Counter() : this(0.0f) {
		}

		public Counter(float limit) {
			SetLimit(limit);
		}

		public void Update(float dt) {
			current -= dt;
			if (current < 0.0f)
				current = 0.0f;
		}

		public bool IsReady() {
			return current <= 0.0f;
		}

		public void Reset() {
			current = limit;
		}

		public void SetLimit(float limit) {
			this.limit = limit;
			Reset();
		}

		public void ForceReady() {
			current = 0.0f;
		}

		/// <summary>
		/// The fraction still to run: 1 just after Reset, 0 when ready (also 0 for limit 0).
		/// </summary>
		public float GetInvProgress() {
			if (limit <= 0.0f)
				return 0.0f;
			return current / limit;
		}
	}
}
