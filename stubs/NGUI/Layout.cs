// Stand-in for NGUI 3.7 (Tasharen): grid, table and scroll view layout.
using System;
using UnityEngine;

// One horizontal row of the active children, cellWidth apart (NGUI's default arrangement).
public class UIGrid : MonoBehaviour {
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	bool mReposition;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	protected virtual void Start() { Reposition(); enabled = false; }
	protected virtual void Update() { if (mReposition) Reposition(); enabled = false; }

	public virtual void Reposition() {
		mReposition = false;
		int x = 0;
		foreach (Transform t in transform) if (t.gameObject.activeSelf) t.localPosition = new Vector3(cellWidth * x++, 0f, t.localPosition.z);
	}
}

public class UITable : MonoBehaviour { }

public class UIScrollView : MonoBehaviour {
	Vector3 mStart;
	bool mStartSet;

	void Awake() { mStart = transform.localPosition; mStartSet = true; }

	// The widgets under the view, in its space (widgets are centred on their position).
	public virtual Bounds bounds {
		get {
			Vector3 lo = new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity), hi = -lo;
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) {
				Vector3 p = Vector3.zero;
				for (Transform t = w.transform; t != transform; t = t.parent) p += t.localPosition;
				lo = new Vector3(Math.Min(lo.x, p.x - w.width * 0.5f), Math.Min(lo.y, p.y - w.height * 0.5f), Math.Min(lo.z, p.z));
				hi = new Vector3(Math.Max(hi.x, p.x + w.width * 0.5f), Math.Max(hi.y, p.y + w.height * 0.5f), Math.Max(hi.z, p.z));
			}
			return lo.x > hi.x ? new Bounds(Vector3.zero, Vector3.zero) : new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}

	// Back to the start of the content: where the view was when it woke.
	public void ResetPosition() { if (mStartSet) transform.localPosition = mStart; }
}
