// Stand-in for iTween (Bob Berkebile / Pixelplacement), a small working replacement: each tween is an
// iTween component on its target that changes it every frame over "time" (or "speed") after "delay",
// with linear easing, "islocal", "ignoretimescale" and looptype none or pingPong, and sends "onupdate"
// (the value, for ValueTo) and "oncomplete" (with "oncompleteparams") by SendMessage to
// "onupdatetarget"/"oncompletetarget" (default the target). Keys are case-insensitive, as in iTween.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType {
		easeOutCubic = 4
	}

	enum Kind { MoveTo, MoveBy, ScaleTo, RotateBy, ValueTo, AudioTo }

	Kind kind;
	Hashtable args;
	float time, delay, elapsed;
	bool started, reverse;
	Vector3 from, to, applied;
	AudioSource source;

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleTo); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateBy); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ValueTo); }
	public static void AudioTo(GameObject target, Hashtable args) { Launch(target, args, Kind.AudioTo); }

	// iTween warms itself up here; this replacement needs nothing.
	public static void Init(GameObject target) {
	}

	public static void Stop(GameObject target) {
		foreach (iTween t in target.GetComponents<iTween>()) {
			t.enabled = false;
			Destroy(t);
		}
	}

	// Places the target on the path of points (straight segments) at percent (0..1) of it.
	public static void PutOnPath(GameObject target, Transform[] path, float percent) {
		// iTween's own PutOnPath follows a smooth curve through the points. Here the target goes
		// on the straight segment between the two neighbouring points.
		int n = path.Length - 1;
		float t = Math.Max(0f, Math.Min(percent, 1f)) * n;
		int i = Math.Max(0, Math.Min((int)t, n - 1)), j = Math.Min(i + 1, n);
		target.transform.position = path[i].position + (path[j].position - path[i].position) * (t - i);
	}

	static void Launch(GameObject target, Hashtable args, Kind kind) {
		Hashtable a = new Hashtable();
		foreach (DictionaryEntry e in args)
			a[((string)e.Key).ToLower()] = e.Value;
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = a;
		t.time = Num(a, "time", 1f);
		t.delay = Num(a, "delay", 0f);
	}

	static float Num(Hashtable a, string key, float def) {
		return a.Contains(key) ? Convert.ToSingle(a[key]) : def;
	}

	Vector3 Amount() {
		return args.Contains("amount") ? (Vector3)args["amount"] : new Vector3(Num(args, "x", 0f), Num(args, "y", 0f), Num(args, "z", 0f));
	}

	bool Local {
		get { return args.Contains("islocal") && (bool)args["islocal"]; }
	}

	void Begin() {
		switch (kind) {
		case Kind.MoveTo:
			from = Local ? transform.localPosition : transform.position;
			to = (Vector3)args["position"];
			if (args.Contains("speed"))
				time = (to - from).magnitude / Num(args, "speed", 1f);
			break;
		case Kind.MoveBy:
			to = Amount();
			break;
		case Kind.RotateBy:
			to = Amount() * 360f;
			break;
		case Kind.ScaleTo:
			from = transform.localScale;
			to = (Vector3)args["scale"];
			break;
		case Kind.ValueTo:
			from.x = Num(args, "from", 0f);
			to.x = Num(args, "to", 0f);
			break;
		case Kind.AudioTo:
			source = args.Contains("audiosource") ? (AudioSource)args["audiosource"] : GetComponent<AudioSource>();
			from.x = source.volume;
			to.x = Num(args, "volume", from.x);
			break;
		}
	}

	void Update() {
		float dt = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"] ? Time.unscaledDeltaTime : Time.deltaTime;
		if (delay > 0f) {
			delay -= dt;
			return;
		}
		if (!started) {
			started = true;
			Begin();
		}
		elapsed += dt;
		float p = time > 0f ? Math.Min(elapsed / time, 1f) : 1f;
		Apply(reverse ? 1f - p : p);
		if (p < 1f)
			return;
		Send("oncomplete", args["oncompleteparams"]);
		if (args.Contains("looptype") && args["looptype"].ToString().ToLower() == "pingpong") {
			reverse = !reverse;
			elapsed = 0f;
		}
		else {
			enabled = false;
			Destroy(this);
		}
	}

	void Apply(float p) {
		Vector3 v = from + (to - from) * p;
		switch (kind) {
		case Kind.MoveTo:
			if (Local)
				transform.localPosition = v;
			else
				transform.position = v;
			break;
		case Kind.MoveBy:
			// MoveBy adds each step along world axes, whereas iTween's MoveBy moves along the
			// target's own axes (Space.Self) by default.
			transform.position = transform.position + (v - applied);
			break;
		case Kind.RotateBy:
			if (args.Contains("space"))
				transform.Rotate(v - applied, (Space)args["space"]);
			else
				transform.Rotate(v - applied);
			break;
		case Kind.ScaleTo:
			transform.localScale = v;
			break;
		case Kind.AudioTo:
			source.volume = v.x;
			break;
		}
		applied = v;
		Send("onupdate", kind == Kind.ValueTo ? v.x : args["onupdateparams"]);
	}

	void Send(string callback, object param) {
		if (!args.Contains(callback))
			return;
		GameObject target = args[callback + "target"] as GameObject ?? gameObject;
		target.SendMessage((string)args[callback], param, SendMessageOptions.DontRequireReceiver);
	}
}
