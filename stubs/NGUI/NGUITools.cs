// Stand-in for NGUI 3.7 (Tasharen): the NGUITools helpers the game calls.
using UnityEngine;

public static class NGUITools {
	public static float soundVolume { get; set; } = 1f;

	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null) {
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T FindInParents<T>(Transform trans) where T : Component {
		return trans == null ? null : trans.gameObject.GetComponentInParent<T>();
	}

	// Nothing is drawn, so no panel needs refreshing.
	public static void MarkParentAsChanged(GameObject go) { }

	public static void SetActive(GameObject go, bool state) {
		if (!go) return;
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	// As NGUI: when every child is inactive (Unity 3.5-style state), the children are activated too.
	static void Activate(Transform t) {
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; ++i) if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; ++i) Activate(t.GetChild(i));
	}
}
