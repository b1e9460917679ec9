/*
 * Reveals child TimingCircle objects one at a time and turns their timing results into one
 * accuracy score for the whole set. Start collects and hides the children. ShowTargets then sets
 * how many circles to reveal, and Update shows one inactive circle every interval seconds,
 * starting its search at a random index. Each TimingCircleDone notification for a revealed circle
 * adds a score. Once enough scores are in, a TimingCircleSetDone notification carries the mean
 * accuracy, the scores and the positions. GetTargets skips the reveal step and posts straight
 * away, with every distinct circle scored 1.0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace LORVINEX {
	public class TimingCircleSet : ALTBehaviour {

		/// <summary>
		/// Number of scores needed before the set result is posted; Update also stops revealing
		/// once targetShown reaches it.
		/// </summary>
		private int targetTotal;
		private int targetShown;

		public float interval = 1;

		/// <summary>
		/// Filled in Start with only those direct children that have a TimingCircle component.
		/// </summary>
		private List<GameObject> childCircles = new List<GameObject>();

		/// <summary>
		/// Scores are appended in the order circles finish, so index i here need not match index i
		/// in goSet.
		/// </summary>
		private List<float> scoreSet = new List<float>();
		/// <summary>
		/// Kept index-aligned with goSet, because both are appended together; OnTimingCircleDone
		/// relies on this to overwrite a missed circle's position.
		/// </summary>
		private List<Vector3> posSet = new List<Vector3>();

		private List<GameObject> goSet = new List<GameObject>();

		private Counter timer = new Counter();

		public void GetTargets(int targetCount) {

			if (gameObject == null) {
				return;
			}

			posSet.Clear();
			scoreSet.Clear();
			goSet.Clear();

			gameObject.SetActive(true);

			List<GameObject> goLs = new List<GameObject>();

			// Walking from a random start with wraparound visits each slot once, e.g. 4 circles
			// with startIdx 2 gives order 2, 3, 0, 1; with no circles the loop body never runs.
			int startIdx = Random.Range(0, childCircles.Count);

			for (int i = 0; i < childCircles.Count; i++) {
				int idx = (startIdx + i) % childCircles.Count;

				GameObject circle = childCircles[idx];
				if (circle == null) {
					continue;
				}

				// Duplicate references in childCircles are counted only once toward targetTotal.
				if (goLs.Contains(circle)) {
					continue;
				}

				goLs.Add(circle);
				goSet.Add(circle);
				posSet.Add(circle.transform.position);
				scoreSet.Add(1.0f);
			}

			targetTotal = goLs.Count;

			NotifyMgr m = GetNotifyMgr();
			if (m != null) {
				Hashtable h = new Hashtable();
				h.Add("gameobject", gameObject);
				h.Add("accuracy", 1.0f);
				h.Add("score_set", scoreSet);
				h.Add("pos_set", posSet);
				m.PostNotify(
					LORVINEX.NotifyType.TimingCircleSetDone,
					this,
					h
				);
			}
		}

		public void ShowTargets(int targetCount) {

			if (gameObject == null) {
				return;
			}

			NotifyMgr m = GetNotifyMgr();
			if (m != null) {
				m.AddListener(
					LORVINEX.NotifyType.TimingCircleDone,
					OnTimingCircleDone
				);
			}

			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

			gameObject.SetActive(true);

			goSet.Clear();
			posSet.Clear();
			scoreSet.Clear();

			// Clamped so Update never waits for more reveals than there are circles.
			targetTotal = targetCount;
			if (targetTotal > childCircles.Count) {
				targetTotal = childCircles.Count;
			}

			targetShown = 0;

			timer.SetLimit(interval);
			// Marks the timer ready so the first circle appears on the next Update instead of
			// after one interval.
			timer.ForceReady();
		}

		/// <summary>
		/// Perfect scores 1.0, Early and Late score 0.5, and Null, Miss or any other value scores
		/// 0.
		/// </summary>
		private float TimingToFloat(TimingResult r) {
			switch (r) {
				case TimingResult.Null:
					return 0.0f;
				case TimingResult.Early:
					return 0.5f;
				case TimingResult.Perfect:
					return 1.0f;
				case TimingResult.Late:
					return 0.5f;
				case TimingResult.Miss:
					return 0.0f;
			}
			return 0.0f;
		}

		private void Start() {
			foreach (Transform t in transform) {
				if (t == null) {
					continue;
				}

				if (t.gameObject == null) {
					continue;
				}

				if (t.GetComponent<TimingCircle>() == null) {
					continue;
				}

				childCircles.Add(t.gameObject);
				// Hidden here so Update can treat an inactive circle as one not yet revealed.
				t.gameObject.SetActive(false);
			}
		}

		private void Update() {

			if (targetShown >= targetTotal) {
				return;
			}

			// Unscaled time keeps the reveals going even while Time.timeScale is 0.
			if (!timer.IsReady()) {
				timer.Update(Time.unscaledDeltaTime);
				return;
			}

			int startIdx = Random.Range(0, childCircles.Count);

			for (int i = 0; i < childCircles.Count; i++) {
				int idx = (startIdx + i) % childCircles.Count;

				GameObject circle = childCircles[idx];
				if (circle == null) {
					continue;
				}
				// Circles already active are skipped, so each reveal picks a different circle
				// while earlier ones stay shown.
				if (circle.activeSelf) {
					continue;
				}

				circle.SetActive(true);
				goSet.Add(circle);
				posSet.Add(circle.transform.position);

				TimingCircle tc = circle.GetComponent<TimingCircle>();
				tc.Init();

				targetShown++;
				// Restarts the interval countdown so the next reveal waits a full interval.
				timer.Reset();
				break;
			}
		}

		void OnEnable() {
		}

		void OnDisable() {
			NotifyMgr m = GetNotifyMgr();

			if (m != null) {
				m.RemoveListener(
					LORVINEX.NotifyType.TimingCircleDone,
					OnTimingCircleDone
				);
			}
		}

		private void OnTimingCircleDone(Notify n) {

			Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

			if (n == null || n.data == null) {
				return;
			}

			if (!n.data.ContainsKey("gameobject")) {
				return;
			}
			if (!n.data.ContainsKey("result")) {
				return;
			}

			GameObject go = (GameObject) n.data["gameobject"];
			// The result is stored boxed as an int, so it is unboxed to int before being cast to
			// the enum.
			TimingResult result = (TimingResult) ((int) n.data["result"]);

			if (go == null) {
				return;
			}

			// goIdx ends up as the circle's index in goSet and therefore in posSet.
			int goIdx = 0;
			bool wasUsed = false;
			foreach (GameObject x in goSet) {
				if (go == x) {
					wasUsed = true;
					break;
				}
				goIdx++;
			}

			// Notifications from circles this set never revealed are ignored.
			if (!wasUsed) {
				return;
			}

			scoreSet.Add(TimingToFloat(result));

			// For a miss, the stored position becomes that of the circle's child named "Miss",
			// when one exists.
			if (result == TimingResult.Miss) {
				GameObject missGO = Util.Find(go, "Miss");
				if (missGO != null) {
					if (missGO.transform != null) {
						if (goIdx < posSet.Count) {
							posSet[goIdx] = missGO.transform.position;
						}
					}
				}
			}

			// Example: targetTotal 3 with scores 1.0, 0.5 and 0 gives sum 1.5 and accuracy 0.5.
			if (scoreSet.Count >= targetTotal) {
				Util.Log("OnTimingCircleDone " + scoreSet.Count + "; " + targetTotal);
				float sum = 0.0f;
				foreach (float f in scoreSet) {
					sum += f;
				}
				float acc = sum / scoreSet.Count;

				NotifyMgr m = GetNotifyMgr();
				if (m != null) {
					Hashtable h = new Hashtable();
					h.Add("gameobject", gameObject);
					h.Add("accuracy", acc);
					h.Add("score_set", scoreSet);
					h.Add("pos_set", posSet);
					m.PostNotify(
						LORVINEX.NotifyType.TimingCircleSetDone,
						this,
						h
					);
					// Zeroing both counters makes Update return early until ShowTargets is called
					// again.
					targetShown = 0;
					targetTotal = 0;
				}
				scoreSet.Clear();
			}
		}
	}
}
