using System.Collections;
using System.Collections.Generic;

namespace LORVINEX {
	/// <summary>
	/// The game-wide event bus. Each type keeps one multicast delegate: listeners run in the order
	/// they were added, over the set as it was when the post began, so a listener may add or
	/// remove listeners (itself too) while it runs. Adding twice registers twice; removing takes
	/// off the last registration of an equal delegate (same target and method).
	/// </summary>
	public class NotifyMgr {
		public delegate void NotifyDelegate(Notify n);

		private Dictionary<NotifyType, NotifyDelegate> listeners = new Dictionary<NotifyType, NotifyDelegate>();

		public void AddListener(NotifyType type, NotifyDelegate listener) {
			NotifyDelegate d;
			listeners.TryGetValue(type, out d);
			listeners[type] = d + listener;
		}

		public void RemoveListener(NotifyType type, NotifyDelegate listener) {
			NotifyDelegate d;
			if (!listeners.TryGetValue(type, out d))
				return;
			d -= listener;
			if (d == null)
				listeners.Remove(type);
			else
				listeners[type] = d;
		}

		public void PostNotify(NotifyType type, object sender) {
			PostNotify(type, sender, new Hashtable());
		}

		public void PostNotify(NotifyType type, object sender, Hashtable data) {
			NotifyDelegate d;
			if (listeners.TryGetValue(type, out d))
				d(new Notify(type, sender, data));
		}
	}
}
