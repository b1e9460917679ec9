using UnityEngine;
using System.Collections.Generic;

namespace LORVINEX {
	/// <summary>
	/// Reuses spawned objects: Destroy deactivates a pooled object and keeps it for the next
	/// Instantiate of the same prefab. Objects that did not come from the pool are destroyed.
	/// </summary>
	public class GOPoolMgr {
		// every pooled object and the prefab it was made from
		private Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
		// the returned objects of each prefab, ready for reuse
		private Dictionary<GameObject, Queue<GameObject>> pools = new Dictionary<GameObject, Queue<GameObject>>();

		/// <summary>
		/// With reuse, a returned object of this prefab comes back as it was left (inactive); the
		/// caller places, activates and re-initialises it. Objects destroyed meanwhile (with their
		/// parent) are skipped.
		/// </summary>
		public GameObject Instantiate(GameObject prefab, bool reuse) {
			Queue<GameObject> pool;
			if (reuse && pools.TryGetValue(prefab, out pool)) {
				while (pool.Count > 0) {
					GameObject go = pool.Dequeue();
					if (go != null)
						return go;
				}
			}
			GameObject copy = (GameObject)Object.Instantiate(prefab);
			prefabOf[copy] = prefab;
			return copy;
		}

		public void Destroy(GameObject go) {
			GameObject prefab;
			if (!prefabOf.TryGetValue(go, out prefab)) {
				Object.Destroy(go);
				return;
			}
			Queue<GameObject> pool;
			if (!pools.TryGetValue(prefab, out pool))
				pools[prefab] = pool = new Queue<GameObject>();
			if (pool.Contains(go))
				return;
			go.SetActive(false);
			pool.Enqueue(go);
		}

		public void DestroyAllPools() {
			foreach (GameObject go in prefabOf.Keys) {
				if (go != null)
					Object.Destroy(go);
			}
			prefabOf.Clear();
			pools.Clear();
		}
	}
}
