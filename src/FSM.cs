using System.Collections.Generic;

namespace LORVINEX {
	/// <summary>
	/// Named states with enter, update and exit callbacks (any may be null). A switch runs exit
	/// while GetCurrentState still names the old state, then enter under the new name. A default
	/// state and SetState(name) take effect on the next Update (none for the current state),
	/// SetState(name, true) at once; unknown names are ignored.
	/// </summary>
	public class FSM {
		private Dictionary<string, FSMStateEventDg[]> states = new Dictionary<string, FSMStateEventDg[]>();
		private string prevName = string.Empty;
		private string currName = string.Empty;
		private string nextName = string.Empty;

		public void AddState(string name, FSMStateEventDg enter, FSMStateEventDg update, FSMStateEventDg exit, bool isDefault = false) {
			states[name] = new FSMStateEventDg[] { enter, update, exit };
			if (isDefault)
				nextName = name;
		}

		public void SetState(string name, bool immediate = false) {
			if (name == null || !states.ContainsKey(name))
				return;
			if (!immediate) {
				// Asking for the state it is in keeps it there: a robot hit again while hurt is not hurt anew.
				nextName = name == currName ? string.Empty : name;
				return;
			}
			// A forced switch also replaces any pending one.
			nextName = string.Empty;
			Switch(name);
		}

		public void Update() {
			if (nextName != string.Empty) {
				string name = nextName;
				nextName = string.Empty;
				Switch(name);
				return;
			}
			Call(currName, 1);
		}

		public string GetCurrentState() {
			return currName;
		}

		public string GetPreviousState() {
			return prevName;
		}

		public bool IsEmpty() {
			return states.Count == 0;
		}

		private void Switch(string name) {
			Call(currName, 2);
			prevName = currName;
			currName = name;
			Call(currName, 0);
		}

		private void Call(string name, int callback) {
			FSMStateEventDg[] dg;
			if (states.TryGetValue(name, out dg) && dg[callback] != null)
				dg[callback]();
		}
	}
}
