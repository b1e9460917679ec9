// Stand-in for NGUI 3.7 (Tasharen): EventDelegate, a callback or a target script's method by name.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Execute runs the stored callback if there is one, else looks the method up by name on the
/// target's type and its base types and calls it with no arguments; it returns false when neither
/// can run.
/// </summary>
[System.Serializable]
public class EventDelegate {
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	Callback mCallback;
	internal bool oneShot;

	EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public bool Execute() {
		if (mCallback != null) { mCallback(); return true; }
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		MethodInfo m = null;
		for (System.Type t = mTarget.GetType(); m == null && t != null; t = t.BaseType)
			m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (m == null) return false;
		m.Invoke(mTarget, null);
		return true;
	}

	// As NGUI on a device: a failing delegate is logged and the others still run; one-shot ones are removed.
	public static void Execute(List<EventDelegate> list) {
		if (list == null) return;
		for (int i = 0; i < list.Count; ) {
			EventDelegate del = list[i];
			if (del != null) {
				try { del.Execute(); } catch (System.Exception ex) { Debug.LogError(ex.InnerException ?? ex); }
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			++i;
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot) {
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.mCallback != null && d.mCallback.Equals(callback)) return d;
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}
}
