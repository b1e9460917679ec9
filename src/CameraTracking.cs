/*
 * Keeps an orthographic camera on a focus object, by default the player from GameMgr. Each
 * LateUpdate sets x from the focus by alignment and offset, and moves y up when the focus's
 * bounding box rises above a line distanceFromTop below the view's top, or back down toward, never
 * below, the y captured at Init. TweenToCamera takes over another camera's size and height, with
 * vertical tracking paused until the tween ends. RunEndReached stops tracking; RunPlayerChanged
 * makes it pick up the player again.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX {
public class CameraTracking : ALTBehaviour {

	[TooltipAttribute("Time in seconds to tween from Runner to Vehicle camera and vice versa")]
	public float tweenModesDuration = 1.0f;

	public enum HorizontalAlign { Left, Center, Right }
	public enum VerticalAlign { Top, Center, Bottom }
	public HorizontalAlign alignX = HorizontalAlign.Center;

	public GameObject focusObject;
	public Vector2 offset = new Vector2(0.0f, 0.0f);
	/// <summary>
	/// Example: baseline y 0, orthographic size 5 and this 0.7 give a top line at 4.3.
	/// </summary>
	public float distanceFromTop = 0.7f;

	float baselineY, currentY;
	float baselineMaxY, currentMaxY;
	float prevScreenWidth, prevOrthoSize;
	float halfHeight, halfWidth;
	bool isActive = true;
	bool isTweening;

	BoundingBox focusBoundingBox;
	Camera cam, mainCam;
	Bounds b;
	NotifyMgr notifyMgr;

	void Start() {

		Init();

		cam = GetComponent<Camera>();

	} // Start()
	public void Init() {

		if (GameMgr.Instance != null) {
			Init(GameMgr.Instance.GetPlayerGO());
		} else {
			Util.LogWarning("CameraTracking: Init: GameMgr.Instance is null");
		}

	} // Init()
	/// <summary>
	/// Rebases tracking on the camera's current y, so calling it after any move makes that height
	/// the new floor; a null argument keeps the previous focus.
	/// </summary>
	public void Init(GameObject _focusObj) {

		baselineY = transform.position.y;
		currentY = baselineY;
		isTweening = false;
		isActive = true;

		if (mainCam == null) {
			mainCam = Camera.main;
		}
		baselineMaxY = baselineY + mainCam.orthographicSize - distanceFromTop;
		currentMaxY = baselineMaxY;

		if (_focusObj != null) {

			focusObject = _focusObj;
			focusBoundingBox = focusObject.GetComponent<BoundingBox>();
		}

		// Removing first keeps repeated Init calls from registering the handler twice.
		GetNotifyMgr().RemoveListener(NotifyType.RunEndReached, OnPlayerEndReached);
		GetNotifyMgr().AddListener(NotifyType.RunEndReached, OnPlayerEndReached);

	} // Init()
	void OnEnable() {

		Init();

		if (notifyMgr == null) {
			notifyMgr = GetNotifyMgr();
		}
		if (notifyMgr != null) {
			notifyMgr.AddListener(NotifyType.RunPlayerChanged, OnPlayerChanged);
		}
		mainCam = Camera.main;

	} // OnEnable()
	void OnDisable() {

		if (notifyMgr != null) {
			notifyMgr.RemoveListener(NotifyType.RunPlayerChanged, OnPlayerChanged);
			notifyMgr.RemoveListener(NotifyType.RunEndReached, OnPlayerEndReached);
		}

	} // OnDisable()

	void LateUpdate() {

		if (!isActive) {
			return;
		}

		// If screen aspect ratio has changed, recalcualte orthogonal edges
		if (mainCam.orthographicSize != prevOrthoSize || Screen.width != prevScreenWidth) {
			float height = mainCam.orthographicSize * 2.0f;
			float width = height / Screen.height * Screen.width;
			halfHeight = height * 0.5f;
			halfWidth = width * 0.5f;

			prevScreenWidth = Screen.width;
			prevOrthoSize = mainCam.orthographicSize;
		}

		// Reacquires the player after OnPlayerChanged cleared the focus; with none available the
		// camera stays put this frame.
		if (focusObject == null) {
			if (GameMgr.Instance != null) {
				focusObject = GameMgr.Instance.GetPlayerGO();
			}
			if (focusObject == null) {
				return;
			} else {
				focusBoundingBox = focusObject.GetComponent<BoundingBox> ();
			}
		}

		Vector3 pos = transform.position;
		Vector2 min = new Vector2(pos.x - halfWidth, pos.y - halfHeight);
		Vector2 max = new Vector2(pos.x + halfWidth, pos.y + halfHeight);
	
		// Horizontal positioning (The vertical is done further down)
		switch (alignX) {
			// pos.x - min.x is halfWidth, so the focus sits offset.x inside the left edge; Right
			// mirrors this, and Center puts it offset.x right of the middle.
			case HorizontalAlign.Left:
				pos.x = focusObject.transform.position.x + (pos.x - min.x - offset.x);
				break;
			case HorizontalAlign.Center:
				pos.x = focusObject.transform.position.x - offset.x;
				break;
			case HorizontalAlign.Right:
				pos.x = focusObject.transform.position.x - (max.x - pos.x - offset.x);
				break;
		}

		// Vertical postioning
		if (!isTweening && focusBoundingBox != null) {
			// Starting from baselineMaxY means a short focus object never pulls the top line below
			// its initial height.
			float topHeight = baselineMaxY;

			b = focusBoundingBox.GetBounds();
			if (b.max.y > topHeight) {
				topHeight = b.max.y;
			}

			// If the current y edge is bigger than the tallest object, 
			// everything is on screen so no need to recalculate
			if (topHeight < currentMaxY && currentY > baselineY) {

				// Example: with baseline 0, currentMaxY 6.3, top 4.3 and the camera at 2, the
				// camera moves down by 2 to 0, the baseline.
				pos.y -= currentMaxY - topHeight;

				// Make sure we don't go lower than the initial baseline when tracking down

				if (pos.y < baselineY) {
					pos.y = baselineY;
				}

			} else if (topHeight > currentMaxY) { // If the tallest object is taller than the edge...

				// Move camera up
				pos.y += topHeight - currentMaxY;
			}

		} // If

		transform.position = pos;
	
		currentY = pos.y;
		// Recomputed from the final y so the next frame compares against where the camera now is.
		currentMaxY = currentY + mainCam.orthographicSize - distanceFromTop;

	} // LateUpdate()

	void OnPlayerChanged(Notify n) {
		focusObject = null;
	} // OnPlayerChanged()
	public void TweenToCamera(GameObject targetCamera) {
		TweenToCamera(targetCamera, false);
	} // TweenToCamera()
	/// <summary>
	/// Only size and y follow the target, while x stays under tracking; the tweens call
	/// TweenOrthoSize and TweenPosY by name each step, and only the y tween reports completion.
	/// </summary>
	public void TweenToCamera(GameObject targetCamera, bool immediate) {

		Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

		if (targetCamera == null) {
			return;
		}

		Camera targetCam = targetCamera.GetComponent<Camera>();
		CameraTracking targetTracking = targetCamera.GetComponent<CameraTracking>();

		if (targetCam != null && cam != null) {

			if (immediate) {
				Util.Log("Immediate change to new camera");
				cam.orthographicSize = targetCam.orthographicSize;
				Vector3 viewPos = transform.position;
				viewPos.y = targetCam.transform.position.y;
				transform.position = viewPos;
				isTweening = false;
			} else {
				Util.Log("tween to new camera");

				// Tween ortho size
				Hashtable argsSize = new Hashtable();
				argsSize.Add("from", cam.orthographicSize);
				argsSize.Add("to", targetCam.orthographicSize);
				argsSize.Add("time", tweenModesDuration);
				argsSize.Add("onupdate", "TweenOrthoSize");
				argsSize.Add("easetype", "easeOutCubic");
				iTween.ValueTo(gameObject, argsSize);

				// Tween position
				Hashtable argsPosY = new Hashtable();
				argsPosY.Add("from", transform.position.y);
				argsPosY.Add("to", targetCam.transform.position.y);
				argsPosY.Add("time", tweenModesDuration);
				argsPosY.Add("onupdate", "TweenPosY");
				argsPosY.Add("easetype", "easeOutCubic");
				argsPosY.Add("oncomplete", "OnTweenComplete");
				iTween.ValueTo(gameObject, argsPosY);

				isTweening = true;
			}

		}

		if (targetTracking != null) {

			Util.Log("change camera tracking settings");

			offset = targetTracking.offset;
			distanceFromTop = targetTracking.distanceFromTop;

		} // if

		// Rebases on the new y straight away, because no tween completion will do it.
		if (immediate) {
			Init();
		}

	} // TweenToCamera()
	public void TweenOrthoSize(float size) {
		if (cam == null) {
			return;
		}
		cam.orthographicSize = size;
	} // TweenOrthoSize()
	public void TweenPosY(float y) {
		if (cam == null) {
			return;
		}
		Vector3 viewPos = transform.position;
		viewPos.y = y;
		transform.position = viewPos;
	} // TweenPosY()
	public void OnTweenComplete() {
		isTweening = false;
		// Makes the tween's end height the new baseline and the floor for downward tracking.
		Init();
	} // OnTweenComplete()
	public void OnPlayerEndReached(Notify n) {
		// Stops LateUpdate tracking until Init runs again.
		isActive = false;
		GetNotifyMgr().RemoveListener(NotifyType.RunEndReached, OnPlayerEndReached);
	} // OnPlayerEndReached()

}
}
