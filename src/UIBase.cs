using UnityEngine;
using System.Collections;

namespace LORVINEX {
	/// <summary>
	/// Base of the screens. Show activates the panel and Hide deactivates it, each through a
	/// transition: the UITweeners on the panel root play forward (show) or back (hide), and the
	/// transition ends once the longest delay + duration has passed, or on the next frame when
	/// there are none. UIShowStart/UIShowFinished and UIHideStart/UIHideFinished carry
	/// {"gameobject", "name"} of the panel.
	/// </summary>
	public class UIBase : ALTBehaviour {
		protected bool haveFocus = false;

		private bool isShowing = false;
		private bool isHiding = false;
		// A new Show or Hide makes a running transition stop without finishing.
		private int transition = 0;

		public virtual void Start() {
		}

		/// <summary>
		/// Starts the show transition at once; OnFinishedShow runs when it ends, not in here.
		/// </summary>
		public virtual void Show(Hashtable param) {
			NGUITools.SetActive(gameObject, true);
			isHiding = false;
			isShowing = true;
			Post(NotifyType.UIShowStart);
			StartCoroutine(Transition(true, ++transition));
		}

		/// <summary>
		/// Does nothing on an inactive panel, so hiding a screen that is not shown posts nothing.
		/// </summary>
		public virtual void Hide() {
			if (!gameObject.activeSelf)
				return;
			isShowing = false;
			isHiding = true;
			Post(NotifyType.UIHideStart);
			StartCoroutine(Transition(false, ++transition));
		}

		public virtual void OnFinishedShow() {
		}

		public virtual void OnFinishedHide() {
		}

		public bool IsShowing() {
			return isShowing;
		}

		public bool IsHiding() {
			return isHiding;
		}

		public void Toggle() {
			if (gameObject.activeSelf)
				Hide();
			else
				Show(null);
		}

		/// <summary>
		/// Acts only on a change of focus.
		/// </summary>
		public void SetFocus(bool focus) {
			if (haveFocus == focus)
				return;
			haveFocus = focus;
			if (focus)
				OnGainFocus();
			else
				OnLoseFocus();
		}

		protected virtual void OnGainFocus() {
		}

		protected virtual void OnLoseFocus() {
		}

		protected bool CanClickButtons() {
			return !isShowing && !isHiding;
		}

		public virtual void OnCancel() {
			Hide();
		}

		public virtual void OnCoinsStore() {
			UIMgr uiMgr = GetUIMgr();
			if (uiMgr != null)
				uiMgr.ShowUI(StringConstants.StringUIStoreCoins);
		}

		// Waits in unscaled time, as the tweens do, so a paused game still finishes transitions.
		private IEnumerator Transition(bool show, int id) {
			float time = 0.0f;
			foreach (UITweener t in GetComponents<UITweener>()) {
				t.Play(show);
				if (time < t.delay + t.duration)
					time = t.delay + t.duration;
			}
			do {
				yield return null;
				time -= Time.unscaledDeltaTime;
			} while (time > 0.0f);

			if (id != transition)
				yield break;
			if (show) {
				isShowing = false;
				OnFinishedShow();
				Post(NotifyType.UIShowFinished);
			}
			else {
				isHiding = false;
				NGUITools.SetActive(gameObject, false);
				OnFinishedHide();
				Post(NotifyType.UIHideFinished);
			}
		}

		private void Post(NotifyType type) {
			NotifyMgr nm = GetNotifyMgr();
			if (nm == null)
				return;
			Hashtable data = new Hashtable();
			data.Add("gameobject", gameObject);
			data.Add("name", gameObject.name);
			nm.PostNotify(type, this, data);
		}
	}
}
