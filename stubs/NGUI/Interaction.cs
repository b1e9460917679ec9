// Stand-in for NGUI 3.7 (Tasharen): buttons, event listeners, the event camera and drag and drop.
// Events arrive as NGUI's UICamera sends them: messages (OnClick, OnDragStart, OnDrag, OnDragEnd) to the object.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour {
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] string mNormalSprite;

	// As NGUI, the collider carries the state; a button without any collider uses its own enabled flag.
	public bool isEnabled {
		get {
			Collider c = collider;
			if (c != null) return enabled && c.enabled;
			Collider2D c2 = GetComponent<Collider2D>();
			return enabled && (c2 == null || c2.enabled);
		}
		set {
			if (isEnabled == value) return;
			Collider c = collider;
			Collider2D c2 = GetComponent<Collider2D>();
			if (c != null) c.enabled = value;
			else if (c2 != null) c2.enabled = value;
			else enabled = value;
		}
	}

	public string normalSprite {
		get { return mNormalSprite; }
		set { mNormalSprite = value; UISprite s = GetComponent<UISprite>(); if (s != null) s.spriteName = value; }
	}

	void OnClick() {
		if (current != null || !isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	void OnClick() { if (onClick != null) onClick(gameObject); }

	public static UIEventListener Get(GameObject go) {
		UIEventListener l = go.GetComponent<UIEventListener>();
		if (l == null) l = go.AddComponent<UIEventListener>();
		return l;
	}
}

public class UICamera : MonoBehaviour {
	public static Camera currentCamera;
	public static int currentTouchID = -1;
	public static GameObject hoveredObject;
	public static RaycastHit lastHit;
	static readonly List<UICamera> mList = new List<UICamera>();

	public static Camera mainCamera { get { return mList.Count > 0 ? mList[0].camera : null; } }

	void OnEnable() { mList.Add(this); }
	void OnDisable() { mList.Remove(this); }
}

public class UIDragScrollView : MonoBehaviour { }

public class UIDragDropRoot : MonoBehaviour {
	public static Transform root;

	void OnEnable() { root = transform; }
	void OnDisable() { if (root == transform) root = null; }
}

// The item is dropped on UICamera.hoveredObject when the drag ends.
public class UIDragDropItem : MonoBehaviour {
	protected Transform mTrans;
	protected Transform mParent;
	protected Collider mCollider;
	protected UIButton mButton;
	protected UIRoot mRoot;
	protected UIGrid mGrid;
	protected UITable mTable;
	protected int mTouchID = int.MinValue;
	protected UIDragScrollView mDragScrollView;

	protected virtual void Start() {
		mTrans = transform;
		mCollider = collider;
		mButton = GetComponent<UIButton>();
		mDragScrollView = GetComponent<UIDragScrollView>();
	}

	protected void OnDragStart() { if (enabled && mTouchID == int.MinValue) OnDragDropStart(); }
	protected void OnDrag(Vector2 delta) { if (enabled && mTouchID == UICamera.currentTouchID) mTrans.localPosition += (Vector3)delta; }
	protected void OnDragEnd() { if (enabled && mTouchID == UICamera.currentTouchID) OnDragDropRelease(UICamera.hoveredObject); }

	protected virtual void OnDragDropStart() { }

	// No NGUI drop container here: the item goes back to its parent and its grid lays it out again.
	protected virtual void OnDragDropRelease(GameObject surface) {
		mTouchID = int.MinValue;
		if (mButton != null) mButton.isEnabled = true;
		else if (mCollider != null) mCollider.enabled = true;
		mTrans.parent = mParent;
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		if (mDragScrollView != null) mDragScrollView.enabled = true;
		if (mGrid != null) mGrid.repositionNow = true;
	}
}
