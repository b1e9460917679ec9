using UnityEngine;
using System.Collections;

namespace LORVINEX {
	/// <summary>
	/// Sits on the GameMgr object. StartLoading loads each of the scenes additively, one after the
	/// other, posting LoadUpdateProgress {"progress": loaded share} after each, then LoadFinished.
	/// </summary>
	public class SceneLoader : ALTBehaviour {
		public string[] scenes = new string[0];

		public void StartLoading() {
			StartCoroutine(LoadCoroutine());
		}

		private IEnumerator LoadCoroutine() {
			for (int i = 0; i < scenes.Length; i++) {
				Util.Log("SceneLoader: loading " + scenes[i]);
				yield return Application.LoadLevelAdditiveAsync(scenes[i]);

				Hashtable h = new Hashtable();
				h["progress"] = (float)(i + 1) / scenes.Length;
				GetNotifyMgr().PostNotify(NotifyType.LoadUpdateProgress, this, h);
			}
			GetNotifyMgr().PostNotify(NotifyType.LoadFinished, this);
		}
	}
}
