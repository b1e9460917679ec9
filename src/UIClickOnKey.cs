/*
 * On each frame the chosen key is pressed (Escape by default), sends OnClick to this GameObject,
 * but only if it has a UIButton.
 */
using UnityEngine;

namespace LORVINEX {
	public class UIClickOnKey : ALTBehaviour {
		private UIButton btn;
		public KeyCode key = KeyCode.Escape;

		protected void Start() {
			btn = GetComponent<UIButton>();
		}

		protected void Update() {
			
			if (btn == null) {
				return;
			}

			if (!Input.GetKeyDown(key)) {
				return;
			}

			SendMessage("OnClick");
		}
	}

}
