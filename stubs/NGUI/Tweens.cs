// Stand-in for NGUI 3.7 (Tasharen): tweeners, UIPlayTween and the panel spring. They run in the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public enum Method { Linear, EaseInOut = 3 }
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;
	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool steeperCurves;
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mWait, mFactor, mDir = 1f;

	protected virtual void Start() { Update(); }

	protected void Update() {
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted) { mStarted = true; mWait = delay; }
		if (mWait > 0f) { mWait -= dt; return; }
		mFactor += (duration > 0f ? 1f / duration : 1000f) * mDir * dt;
		if (style == Style.Loop) {
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		} else if (style == Style.PingPong) {
			if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mDir = -mDir; }
			else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mDir = -mDir; }
		}
		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f)) {
			mFactor = Mathf.Clamp(mFactor, 0f, 1f);
			Sample(mFactor, true);
			enabled = false;
			if (current == null) {
				current = this;
				List<EventDelegate> done = onFinished;
				onFinished = new List<EventDelegate>();
				EventDelegate.Execute(done);
				onFinished.AddRange(done);
				current = null;
			}
		} else Sample(mFactor, false);
	}

	void Sample(float factor, bool isFinished) {
		float v = Mathf.Clamp(factor, 0f, 1f);
		if (method == Method.EaseInOut) {
			v -= (float)(Math.Sin(v * 2 * Math.PI) / (2 * Math.PI));
			if (steeperCurves) {
				v = v * 2f - 1f;
				float sign = Math.Sign(v);
				v = 1f - Mathf.Abs(v);
				v = sign * (1f - v * v) * 0.5f + 0.5f;
			}
		}
		OnUpdate(v, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward) {
		mDir = forward ? 1f : -1f;
		enabled = true;
		Update();
	}

	public void PlayForward() { Play(true); }

	public void ResetToBeginning() {
		mStarted = false;
		mFactor = mDir < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}
}

public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished) {
		// Only a UIWidget on the same object is faded, and without one the tween changes nothing.
		// NGUI's TweenAlpha sets the alpha of a UIRect, so it fades a UIPanel too.
		UIWidget w = GetComponent<UIWidget>();
		if (w == null) return;
		Color c = w.color;
		c.a = Mathf.Lerp(from, to, factor);
		w.color = c;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = from * (1f - factor) + to * factor; }
}

// Plays the tweens of tweenGroup on its target, its own object (NGUI's default), when that object is active.
public class UIPlayTween : MonoBehaviour {
	public int tweenGroup;

	public void Play(bool forward) {
		if (!gameObject.activeInHierarchy) return;
		foreach (UITweener t in GetComponents<UITweener>()) if (t.tweenGroup == tweenGroup) t.Play(forward);
	}
}

public class SpringPanel : MonoBehaviour {
	public Vector3 target;
	float mStrength = 10f;

	// NGUIMath.SpringLerp: per millisecond the position moves strength/1000 of the way to the target.
	void Update() {
		Vector3 p = transform.localPosition;
		float t = 1f - (float)Math.Pow(1.0 - 0.001 * mStrength, Math.Round(Math.Min(Time.unscaledDeltaTime, 1f) * 1000));
		// Only the transform moves here. NGUI's SpringPanel also shifts the panel's clipOffset by
		// the opposite amount each frame, so the clipped area stays put while the content scrolls.
		p += (target - p) * t;
		if ((p - target).sqrMagnitude < 0.01f) { p = target; enabled = false; }
		transform.localPosition = p;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength) {
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.mStrength = strength;
		sp.enabled = true;
		return sp;
	}
}

public class SpringPosition : MonoBehaviour { }
