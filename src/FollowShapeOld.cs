/*
 * Turns a press, drag and release of the first finger or left mouse button into a list of world
 * points and judges it once per activation. The input handlers fill touches while ListenInput
 * runs. The release, or running out of seconds, moves the state on, so Update stops reading input.
 * timeLeft is shared: it first counts down the swipe window and then the half-second result
 * display set by SetState. Init runs from Start and from every OnEnable; it clears touches,
 * restores the start colour and restarts the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LORVINEX {
/// <summary>
/// Swipe check against the shape in points. The flow is Init, ListenInput, InputDone, then Success
/// or Fail, then Done. The sprite colour shows the result, and isCorrect holds it; Done posts it as
/// FollowShapeDone and hides the prompt. Its times are unscaled, as the sword pauses the fight while
/// it is swiped.
/// </summary>
public class FollowShapeOld : ALTBehaviour
{
	/// <summary>
	/// Time allowed for the swipe, in unscaled seconds.
	/// </summary>
	public float seconds = 2f;

	public Vector3[] points = new Vector3[2];
	public Color colorSuccess = Color.green;
	public Color colorFail = Color.red;
	/// <summary>
	/// Fraction of each shape segment's length that matching stroke distance must reach; a segment
	/// 4 long with 0.5 needs 2 units.
	/// </summary>
	public float sizePercent = 0.5f;
	/// <summary>
	/// Largest angle in degrees between a stroke segment and the current shape segment that still
	/// counts toward it.
	/// </summary>
	public float angleThreshold = 20f;


	private enum States
	{
		Init, ListenInput, InputDone, Success, Fail, Done
	}

	/// <summary>
	/// Hit radius in world units for the trace check; only its square is compared.
	/// </summary>
	private const float radius = 2;

	private float timeLeft = 0f;
	private bool isCorrect = false;
	private Color colorStart = Color.gray;
	private List<Vector2> touches = new List<Vector2>();
	private float sqrRadius = 0f;

	private GameObject swipeTrail = null;
	private States state = States.Init;
	/// <summary>
	/// Chooses the direction check (true) or the point-by-point trace check (false) in
	/// IsPatternCorrect.
	/// </summary>
	private bool directionOnly = true;

	// Use this for initialization
	void Start ()
	{
		Init();

		swipeTrail = GameObject.Find("SwipeTrail");
	}

	// UIRobotSwipe shows a prompt again by activating it.
	void OnEnable ()
	{
		Init();
	}

	public void Init()
	{
		SetState(States.Init);

		sqrRadius = radius*radius;

		timeLeft = seconds;
		touches.Clear();
		SetColor(colorStart);
		SetState(States.ListenInput);
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch (state) {
		case States.ListenInput:
			UpdateListenInput();
			break;
		case States.InputDone:
			UpdateInputDone();
			break;
		case States.Success:
			UpdateSuccess();
			break;
		case States.Fail:
			UpdateFail();
			break;
		}
	}

	void UpdateListenInput()
	{
		// Unscaled time keeps the countdown running while the fight is paused.
		timeLeft -= Time.unscaledDeltaTime;
		if (timeLeft > 0) {
			UpdateInput();
		} else {
			SetState(States.Fail);
		}
	}

	void UpdateInputDone()
	{
		// IsPatternCorrect also rejects strokes of fewer than two points.
		if (touches.Count > 0 && IsPatternCorrect() == true) {
			SetState(States.Success);
		}
		else {
			SetState(States.Fail);
		}
	}

	void UpdateSuccess()
	{
		// SetState set timeLeft to 0.5, so the result colour stays for half a second before Done.
		timeLeft -= Time.unscaledDeltaTime;
		if (timeLeft <= 0) {
			SetState(States.Done);
		}
	}

	void UpdateFail()
	{
		timeLeft -= Time.unscaledDeltaTime;
		if (timeLeft <= 0) {
			SetState(States.Done);
		}
	}

	void UpdateInput()
	{
		// Touch wins over the mouse, and only the first touch is read.
		if (Input.touchCount > 0) {//android
			TouchPhase phase = Input.GetTouch(0).phase;
			Vector2 position = Input.GetTouch(0).position;

			switch (phase) 
			{
			case TouchPhase.Began:
				TouchPressed(position);
				break;
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				TouchRepeat(position);
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				TouchRelease(position);
				break;
			}
		}
		else {
			Vector2 position = Input.mousePosition;
			
			if (Input.GetMouseButtonDown(0)) {
				TouchPressed(position);
			}
			else if (Input.GetMouseButton(0)) {
				TouchRepeat(position);
			}
			else if (Input.GetMouseButtonUp(0)) {
				TouchRelease(position);
			}
		}
	}

	Vector3 ScreenToWorld(Vector3 screen)
	{
		Ray ray = Camera.main.ScreenPointToRay(screen);
		
		Vector3 origin = ray.origin;
		origin.z--;
		ray.origin = origin;
		
		// A stroke point is the hit point of this 2D raycast, not the screen position itself.
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
		return hit.point;
	}

	void TouchPressed(Vector2 pos)
	{
		pos = ScreenToWorld(pos);
		
		// A new press throws away any earlier stroke.
		touches.Clear();
		touches.Add(pos);

		if (swipeTrail) {
			Vector3 temp = pos;
			// The trail is placed at a fixed z of -9, whatever the hit depth.
			temp.z = -9f;
			swipeTrail.transform.position = temp;
			swipeTrail.SetActive(true);
		}
	}

	void TouchRepeat(Vector2 pos)
	{
		if (touches.Count <= 0) return;

		pos = ScreenToWorld(pos);
		
		Vector2 sub = pos - touches[touches.Count-1];
		// A point is recorded only once it is at least one world unit from the last one, which
		// keeps tiny jitters out of the segments used for the angle test.
		if (sub.sqrMagnitude >= 1) {
			touches.Add(pos);
		}

		if (swipeTrail) {
			Vector3 temp = pos;
			temp.z = -9f;
			swipeTrail.transform.position = temp;
		}
	}

	void TouchRelease(Vector2 pos)
	{
		if (touches.Count <= 0) return;
		
		pos = ScreenToWorld(pos);
		// The release point is always added, however close it is to the last one.
		touches.Add(pos);

		SetState(States.InputDone);

		if (swipeTrail) {
			Vector3 temp = pos;
			temp.z = -9f;
			swipeTrail.transform.position = temp;
		}
	}

	bool IsPatternCorrect()
	{
		int totalPoints = points.Length;
		if (totalPoints < 2) return false;
		if (touches.Count < 2) return false;

		if (directionOnly) {
			int index = 1;

			// Each stroke segment is matched in order against the current shape segment, from
			// points[index-1] to points[index].
			Vector2 dirPoints = points[index] - points[index-1];
			float magPoints = dirPoints.magnitude * sizePercent;
			float distTouched = 0f;
			
			for (int i = 1; i < touches.Count; ++i) {
				if (index >= points.Length) break;
				
				// try swipe Direct Follow.
				Vector2 dirTouched = (touches[i] - touches[i-1]);

				Debug.Log(dirTouched);

				if (Vector2.Angle(dirTouched, dirPoints) <= angleThreshold) {
					Debug.Log("angleCorrect");

					// Only segments within angleThreshold add their length, and off-angle segments
					// are skipped without penalty. For example, shape (0,0) to (4,0) with
					// sizePercent 0.5 needs 2; two rightward segments of 1.2 make 2.4, index
					// becomes 2, which equals points.Length, and the check passes.
					distTouched += dirTouched.magnitude;
					// distTouched is not reset when index advances, so length past one segment's
					// threshold counts toward the next.
					if (distTouched >= magPoints) {
						index ++;

						if (index < points.Length) {
							dirPoints = points[index] - points[index-1];
						}
					}
				}
			}

			// check completed
			if (index == points.Length) {
				return true;
			}
		}
		else { // Trace Follow
			int index = 0;
			
			for (int i = 0; i < touches.Count; ++i) {
				if (index >= points.Length) break;
				
				// Shape points are offsets from this object's position. Each must be reached
				// within radius, in order, and one stroke point moves index on by at most one.
				Vector2 p = (Vector2)points[index] + (Vector2)transform.position;
				Vector2 dir = touches[i] - p;
				if (dir.sqrMagnitude <= sqrRadius) {
					Debug.Log(touches[i] + " & " + (Vector2)points[index]);
					index ++;
				}
			}

			// check completed
			if (index == points.Length) {
				return true;
			}
		}

		return false;
	}

	void SetState(States s)
	{
		state = s;
		switch (state) {
		case States.ListenInput:
			break;
		case States.InputDone:
			break;
		case States.Success:
			isCorrect = true;
			SetColor(colorSuccess);
			// Reuses timeLeft as the half-second display timer for the result.
			timeLeft = 0.5f;
			break;
		case States.Fail:
			isCorrect = false;
			SetColor(colorFail);
			timeLeft = 0.5f;
			break;
		case States.Done:
			// UIRobotSwipe takes the result; the prompt goes until it is shown again.
			Hashtable h = new Hashtable();
			h.Add("gameobject", gameObject);
			h.Add("issuccess", isCorrect);
			// The Hashtable carries the prompt object under "gameobject" and the verdict under
			// "issuccess".
			GetNotifyMgr().PostNotify(NotifyType.FollowShapeDone, this, h);
			// Deactivating stops Update; the next activation runs OnEnable and Init again.
			gameObject.SetActive(false);
			break;
		}
	}

	void SetColor(Color c)
	{
		// set color
		SpriteRenderer s = gameObject.GetComponent<SpriteRenderer>();
		// The colour is skipped when there is no SpriteRenderer.
		if (s) {
			s.color = c;
		}
	}

	void OnClick()
	{
		Util.Log("OnClick");
	}
	
	void OnDragStart()
	{
		Util.Log("OnDragStart");
	}
	
	void OnDrag(Vector2 delta)
	{
		Util.Log("OnDrag");
	}

	void OnDragEnd()
	{
		Util.Log("OnDragEnd");
	}
}
}
