// Stand-in for Tasharen's HUD Text add-on for NGUI: HUDText and UIFollowTarget.
using System.Collections.Generic;
using UnityEngine;

// Each Add shows a child UILabel; as in HUDText it is removed 3 s (its float-up and fade) after its stay time.
public class HUDText : MonoBehaviour {
	readonly List<(UILabel label, float end)> mList = new List<(UILabel, float)>();
	float mTime;

	public void Add(object obj, Color c, float stayDuration) {
		if (!enabled) return;
		GameObject go = new GameObject("HUDText");
		go.transform.parent = transform;
		go.layer = gameObject.layer;
		UILabel l = go.AddComponent<UILabel>();
		l.text = obj.ToString();
		l.color = c;
		mList.Add((l, mTime + stayDuration + 3f));
	}

	void Update() {
		mTime += Time.unscaledDeltaTime;
		for (int i = mList.Count; i-- > 0; ) {
			if (mList[i].end > mTime) continue;
			if (mList[i].label != null) Destroy(mList[i].label.gameObject);
			mList.RemoveAt(i);
		}
	}
}

public class UIFollowTarget : MonoBehaviour {
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;
}
