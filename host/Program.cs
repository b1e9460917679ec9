using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using LORVINEX;

namespace Host {
	// Does Unity's part: loads _Main, runs frames at 60 per second and feeds in the commands read, one a line, until
	// quit, end of input or Application.Quit; with no input at all it runs the boot (5 seconds) and exits.
	public static class Program {
		const float Frame = 1f / 60f;

		static void Main() {
			Scenes.Register();
			Application.LoadLevel("_Main");
			string line = Console.ReadLine();
			if (line == null) Frames(300);
			for (; line != null && (line = line.Trim()) != "quit" && !Engine.QuitRequested; line = Console.ReadLine())
				try {
					if (line.Length > 0 && !Do(line)) Console.WriteLine("? " + line);
				} catch (Exception e) { Console.WriteLine("Error: " + line + ": " + (e.InnerException ?? e)); }
			Engine.ApplicationQuit();
		}

		static void Frames(int n) {
			for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Step(Frame);
		}

		static bool Do(string line) {
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			switch (cmd) {
				case "wait": Frames((int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) * 60)); return true;
				case "frames": Frames(int.Parse(arg)); return true;
				case "tap":
					if (arg.Length > 0) { float[] p = Floats(arg); Engine.SetMousePosition(new Vector3(p[0], p[1], 0)); }
					Engine.SetMouseButton(0, true); Frames(1); Engine.SetMouseButton(0, false); Frames(1); return true;
				case "key":
					KeyCode[] ks = arg.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray();
					foreach (KeyCode k in ks) Engine.SetKey(k, true);
					Frames(1);
					foreach (KeyCode k in ks) Engine.SetKey(k, false);
					Frames(1); return true;
				case "drag": Drag(Floats(arg)); return true;
				case "pause": Engine.ApplicationPause(true); return true;
				case "resume": Engine.ApplicationPause(false); return true;
				case "state": State(); return true;
				case "labels":
					GameObject l = Find(arg);
					if (l == null) return false;
					foreach (UILabel label in l.GetComponentsInChildren<UILabel>()) Console.WriteLine(label.text);
					return true;
				case "click": return Click(arg);
			}
			return false;
		}

		static float[] Floats(string arg) {
			return arg.Split(' ').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
		}

		// "drag x1 y1 x2 y2 [x3 y3 ...]": mouse button 0 pressed at the first screen point (over no widget), moved to
		// each next one in turn over 10 frames, then released.
		static void Drag(float[] p) {
			for (int k = 2; k + 1 < p.Length; k += 2)
				for (int i = k == 2 ? 0 : 1; i <= 10; i++) {
					Engine.SetMousePosition(new Vector3(p[k - 2] + (p[k] - p[k - 2]) * i / 10, p[k - 1] + (p[k + 1] - p[k - 1]) * i / 10, 0));
					Engine.SetMouseButton(0, true);
					Frames(1);
				}
			Engine.SetMouseButton(0, false);
			Frames(1);
		}

		// "click <object>": NGUI's camera sends OnClick to the object. "click <object>.<method> [arg]": a handler
		// wired in the scene is called on the object's script; what it returns is printed.
		static bool Click(string arg) {
			GameObject go = Find(arg);
			if (go != null && go.activeInHierarchy) {
				UICamera.hoveredObject = go;
				go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
				UICamera.hoveredObject = null; // the touch has ended: the next tap is not on the UI
				return true;
			}
			int dot = arg.IndexOf('.', Math.Max(arg.LastIndexOf('/'), 0));
			if (dot < 0 || (go = Find(arg.Substring(0, dot))) == null) return false;
			string[] m = arg.Substring(dot + 1).Split(new[] { ' ' }, 2);
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) {
				MethodInfo mi = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == m[0] && x.GetParameters().Length <= 1);
				if (mi == null) continue;
				ParameterInfo[] ps = mi.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { Arg(ps[0].ParameterType, m.Length > 1 ? m[1] : null, go) };
				object r = mi.Invoke(mi.IsStatic ? null : mb, args);
				if (r != null) Console.WriteLine(m[0] + " -> " + r);
				return true;
			}
			return false;
		}

		static object Arg(Type t, string s, GameObject self) {
			if (t == typeof(GameObject)) return s == null ? self : Find(s);
			if (s == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsEnum) return Enum.Parse(t, s, true);
			return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		}

		// The game state, the FSM state of the current state where it has one, and the visible panels.
		static void State() {
			GameStateMgr gsm = GameMgr.Instance != null ? GameMgr.Instance.GetGameStateMgr() : null;
			GameState gs = gsm != null ? gsm.GetCurrentState() : null;
			FieldInfo f = gs == null ? null : gs.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.FieldType == typeof(FSM));
			FSM fsm = f != null ? (FSM)f.GetValue(gs) : null;
			GameObject ui = GameObject.Find("UI Root");
			string panels = ui == null ? "" : string.Join(" ", ui.transform.Cast<Transform>()
				.Where(t => t.gameObject.activeSelf && t.GetComponent<UIBase>() != null).Select(t => t.name));
			Console.WriteLine("state " + (gsm != null ? gsm.GetCurrentStateName() : "") + (fsm != null ? " fsm " + fsm.GetCurrentState() : "") + " ui " + panels);
		}

		// By name or path; active objects as GameObject.Find does, else under the scenes' objects, inactive too; else by label.
		// "<path>[n]": the n-th (from 0) of the children of one name there, such as a list's copies of one prefab.
		static GameObject Find(string path) {
			int b = path.EndsWith("]") ? path.LastIndexOf('[') : -1, slash = b < 0 ? -1 : path.LastIndexOf('/', b);
			if (slash > 0) {
				GameObject parent = Find(path.Substring(0, slash));
				string name = path.Substring(slash + 1, b - slash - 1);
				return parent == null ? null : parent.transform.Cast<Transform>().Where(t => t.name == name)
					.Select(t => t.gameObject).ElementAtOrDefault(int.Parse(path.Substring(b + 1, path.Length - b - 2)));
			}
			GameObject go = GameObject.Find(path);
			if (go != null) return go;
			string[] p = path.Split(new[] { '/' }, 2);
			foreach (GameObject r in Scenes.roots) {
				if (r == null) continue;
				Transform t = r.name == p[0] ? (p.Length == 1 ? r.transform : r.transform.Find(p[1])) : null;
				if (t != null) return t.gameObject;
				if (p.Length == 1 && (go = Util.Find(r, path)) != null) return go;
			}
			// Else a button by the text the player sees on it: the parent of the active label with that text.
			UILabel label = Scenes.roots.Where(r => r != null).SelectMany(r => r.GetComponentsInChildren<UILabel>()).FirstOrDefault(x => x.text == path);
			return label != null ? label.transform.parent.gameObject : null;
		}
	}
}
