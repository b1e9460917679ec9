using UnityEngine;
using System.Collections;

namespace LORVINEX {
	/// <summary>
	/// Rebuilds the mode object (RunMode) under the GameMgr object from the prefab of that name,
	/// posting PreRunProgress {"progress"} as it goes. The copy is left inactive, as the game state
	/// that uses it activates it on Enter and destroys it on Exit.
	/// </summary>
	public class PreRunLoader : ALTBehaviour {
		private bool isDone = false;

		protected virtual string GetModeName() {
			return "RunMode";
		}

		public void Load() {
			isDone = false;
			StartCoroutine(LoadCoroutine());
		}

		public bool IsDone() {
			return isDone;
		}

		private IEnumerator LoadCoroutine() {
			PostProgress(0.0f);
			yield return null;

			GameObject prefab = Resources.Load<GameObject>(GetModeName());
			if (prefab == null) {
				Util.LogError(GetType().Name + ": prefab " + GetModeName() + " not found");
			}
			else {
				GameObject go = (GameObject)Instantiate(prefab);
				go.name = GetModeName();
				go.transform.parent = GameMgr.Instance.transform;
				go.SetActive(false);
			}
			PostProgress(1.0f);
			isDone = true;
		}

		private void PostProgress(float progress) {
			Hashtable h = new Hashtable();
			h["progress"] = progress;
			GetNotifyMgr().PostNotify(NotifyType.PreRunProgress, this, h);
		}
	}
}
