// Stands in for Unity's engine (UnityEngine): the part of the engine that runs the game. Engine is a
// stand-in-only class (Unity has no such type); the host and tests drive the game through it:
//   Engine.RegisterScene("_Main", () => { var go = new GameObject("GameMgr"); go.AddComponent<GameMgr>(); ... });
//       Application.LoadLevel/LoadLevelAdditive/LoadLevelAdditiveAsync run it. Objects made inside get Awake/OnEnable
//       only when the builder returns (their fields are set first, as a scene's are). LoadLevel and the async load
//       happen at the start of the next Step; LoadLevelAdditive at once.
//   GameObject prefab = Engine.BuildAsset(() => ...);   a prefab: outside the scene, no lifecycle; Instantiate copies it.
//   Engine.RegisterAsset("Prefabs/Coin", prefab);        what Resources.Load returns (ScriptableObjects come from Resources/<name>.json).
//   Engine.Step(1/60f);                                   one frame: Time advances (a frame's Time.time includes its deltaTime),
//       pending loads, input, Start, FixedUpdate and 2D physics (not while timeScale is 0), Update, coroutines, Invokes, LateUpdate,
//       WaitForEndOfFrame, destroys.
//   An Animator's controller (RuntimeAnimatorController.AddState with an AnimationClip of a length and AnimationEvents) is
//       content too: the animator plays it after the Invokes of each frame.
//   Engine.SetKey/SetMouseButton/SetMousePosition/SetTouches: input state from the next Step on (Down/Up in the frame it changed;
//       a touch that Began or Moved is Stationary after its frame, an Ended or Canceled one is gone).
//   Engine.ApplicationPause(bool)/ApplicationQuit(): OnApplicationPause/OnApplicationQuit to all scripts. QuitRequested: Application.Quit() was called.
//   Engine.Reset(): destroys everything and clears all engine state, so a test can boot again in the same process.
//   Instantiate copies what Unity serializes: public and [SerializeField] fields ([Serializable] classes, arrays and Lists deep);
//   a JSON asset names another asset by its RegisterAsset path or its Resources name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	public static class Engine {
		internal class Invocation { internal MonoBehaviour mb; internal string method; internal float due; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Animator> animators = new List<Animator>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static int deferDepth, assetDepth;
		static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
		static bool inEndPhase;

		public static bool QuitRequested { get; internal set; }

		// ---- host entry points ----
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterAsset(string path, Object asset) { assets[path] = asset; }
		public static GameObject BuildAsset(Func<GameObject> build) {
			assetDepth++;
			try { return build(); } finally { assetDepth--; }
		}
		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
		public static void SetMouseButton(int button, bool down) { Input.nextMouse[button] = down; }
		public static void SetMousePosition(Vector3 p) { Input.mouse = p; }
		public static void SetTouches(Touch[] touches) { Input.nextTouches = touches; }
		public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
		public static void ApplicationQuit() { Broadcast("OnApplicationQuit", null); PlayerPrefs.Save(); }

		public static void Step(float dt) {
			Time.Advance(dt);
			foreach (var l in pendingLoads.ToArray()) {
				pendingLoads.Remove(l);
				LoadLevel(l.Key, l.Value != null);
				if (l.Value != null) l.Value.done = true;
			}
			Input.Promote();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Runs(mb) && !mb.started) { mb.started = true; Call(mb, "Start", null, true); }
			// FixedUpdate and the 2D physics step run once per Step, with the frame's deltaTime.
			// Unity runs them at a fixed timestep, zero or more times in a frame depending on how
			// long the frame took.
			if (Time.deltaTime > 0) { Each("FixedUpdate"); Physics2D.Step(); }
			Each("Update");
			RunCoroutines(false);
			foreach (Invocation i in invokes.ToArray()) {
				if (i.due > Time.time || !invokes.Remove(i) || !Object.Alive(i.mb)) continue;
				if (Call(i.mb, i.method, null, true) == NotFound) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.method + " couldn't be called.");
			}
			foreach (Animator a in animators.ToArray()) a.Step(Time.deltaTime);
			Each("LateUpdate");
			RunCoroutines(true);
			foreach (var d in destroyQueue.ToArray())
				if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			behaviours.RemoveAll(b => b.destroyed);
			animators.RemoveAll(a => a.destroyed);
			objects.RemoveAll(g => g.destroyed);
			coroutines.RemoveAll(c => c.done);
		}

		public static void Reset() {
			foreach (GameObject g in objects.ToArray()) if (g.tr.m_Parent == null) DestroyNow(g);
			objects.Clear(); behaviours.Clear(); animators.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
			deferred.Clear(); scenes.Clear(); assets.Clear(); loaded.Clear(); pendingLoads.Clear();
			deferDepth = assetDepth = 0;
			QuitRequested = false;
			Time.Reset(); Input.Reset(); Physics2D.Reset();
			PlayerPrefs.Load();
		}

		// ---- lifecycle ----
		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.m_Enabled && mb.go.activeInHierarchy; }
		static void Each(string method) {
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.started && Runs(mb)) Call(mb, method, null, true);
		}
		static void Broadcast(string method, object arg) {
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, method, arg, true);
		}

		internal static void Added(MonoBehaviour mb) {
			behaviours.Add(mb);
			if (deferDepth > 0) { mb.pendingAwake = true; deferred.Add(mb); } else if (mb.go.activeInHierarchy) Awaken(mb);
		}
		static void Awaken(MonoBehaviour mb) {
			if (mb.awoken || mb.destroyed) return;
			mb.awoken = true;
			Call(mb, "Awake", null, true);
			if (!mb.destroyed && mb.m_Enabled && mb.go.activeInHierarchy) SetEnabledState(mb, true);
		}
		internal static void SetEnabledState(MonoBehaviour mb, bool on) {
			if (mb.onEnabled == on) return;
			mb.onEnabled = on;
			Call(mb, on ? "OnEnable" : "OnDisable", null, true);
		}
		internal static void ActiveChanged(GameObject g, bool was) {
			if (g.isAsset || g.destroyed) return;
			bool now = g.activeInHierarchy;
			if (was == now) return;
			if (now) Activate(g); else Deactivate(g);
		}
		static void Activate(GameObject g) {
			foreach (Component c in g.components.ToArray()) {
				if (c is Animator) ((Animator)c).Rebind();
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed || mb.pendingAwake || !g.activeInHierarchy) continue;
				if (!mb.awoken) Awaken(mb); else if (mb.m_Enabled) SetEnabledState(mb, true);
			}
			foreach (Transform t in g.tr.children.ToArray()) if (t.go.activeInHierarchy) Activate(t.go);
		}
		static void Deactivate(GameObject g) {
			foreach (Component c in g.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				if (mb.onEnabled) SetEnabledState(mb, false);
				mb.StopAllCoroutines();
			}
			foreach (Transform t in g.tr.children.ToArray()) if (t.go.self) Deactivate(t.go);
		}
		static void EndDefer() {
			if (--deferDepth > 0) return;
			MonoBehaviour[] seg = deferred.ToArray();
			deferred.Clear();
			foreach (MonoBehaviour mb in seg) mb.pendingAwake = false;
			foreach (MonoBehaviour mb in seg) if (!mb.destroyed && mb.go.activeInHierarchy) Awaken(mb);
		}

		// ---- destroy ----
		internal static void DestroyNow(Object o) {
			if (!Object.Alive(o)) return;
			GameObject g = o as GameObject;
			if (g != null) {
				DestroyTree(g);
				if (g.tr.m_Parent != null) g.tr.m_Parent.children.Remove(g.tr);
			} else if (o is Transform) {
				Debug.LogError("Destroying the transform component is not allowed.");
			} else if (o is Component) {
				Component c = (Component)o;
				DestroyComponent(c);
				c.go.components.Remove(c);
			} else o.destroyed = true;
		}
		static void DestroyTree(GameObject g) {
			foreach (Component c in g.components.ToArray()) DestroyComponent(c);
			foreach (Transform t in g.tr.children.ToArray()) DestroyTree(t.go);
			g.destroyed = true;
		}
		static void DestroyComponent(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.destroyed) {
				if (mb.onEnabled) SetEnabledState(mb, false);
				mb.StopAllCoroutines();
				mb.CancelInvoke();
				if (mb.awoken) Call(mb, "OnDestroy", null, true);
			}
			c.destroyed = true;
		}

		// ---- messages by reflection ----
		internal static readonly object NotFound = new object();
		static readonly Dictionary<Type, Dictionary<string, KeyValuePair<MethodInfo, Type>[]>> methods = new Dictionary<Type, Dictionary<string, KeyValuePair<MethodInfo, Type>[]>>();
		// The most derived method of that name taking the argument, else one taking nothing (else one taking a null).
		static KeyValuePair<MethodInfo, Type> FindMethod(Type type, string name, object arg) {
			Dictionary<string, KeyValuePair<MethodInfo, Type>[]> d;
			if (!methods.TryGetValue(type, out d)) methods[type] = d = new Dictionary<string, KeyValuePair<MethodInfo, Type>[]>();
			KeyValuePair<MethodInfo, Type>[] ms;
			if (!d.TryGetValue(name, out ms)) {
				List<KeyValuePair<MethodInfo, Type>> l = new List<KeyValuePair<MethodInfo, Type>>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
						ParameterInfo[] ps = m.GetParameters();
						if (m.Name == name && ps.Length <= 1 && !m.ContainsGenericParameters) l.Add(new KeyValuePair<MethodInfo, Type>(m, ps.Length == 1 ? ps[0].ParameterType : null));
					}
				d[name] = ms = l.ToArray();
			}
			if (arg != null) foreach (var m in ms) if (m.Value != null && m.Value.IsInstanceOfType(arg)) return m;
			foreach (var m in ms) if (m.Value == null) return m;
			if (arg == null) foreach (var m in ms) if (!m.Value.IsValueType) return m;
			return default(KeyValuePair<MethodInfo, Type>);
		}
		// Calls a script's method by name (any access, inherited too) with 0 or 1 argument; returns NotFound if it has none.
		internal static object Call(object target, string name, object arg, bool startCoroutine) {
			KeyValuePair<MethodInfo, Type> m = FindMethod(target.GetType(), name, arg);
			if (m.Key == null) return NotFound;
			object r = null;
			try { r = m.Key.Invoke(target, m.Value != null ? new object[] { arg } : null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			if (startCoroutine && r is IEnumerator) StartRoutine((MonoBehaviour)target, (IEnumerator)r, null);
			return r;
		}
		internal static bool Send(GameObject g, string name, object arg) {
			if (!g.activeInHierarchy) return false;
			bool got = false;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed && Call((MonoBehaviour)c, name, arg, true) != NotFound) got = true;
			return got;
		}
		internal static void Require(bool got, string name, SendMessageOptions options) {
			if (!got && options != SendMessageOptions.DontRequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}
		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
		internal static Type FindType(string name) {
			Type t;
			if (!typesByName.TryGetValue(name, out t)) {
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
					try { t = a.GetTypes().FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x)); } catch (ReflectionTypeLoadException) { }
					if (t != null) break;
				}
				typesByName[name] = t;
			}
			return t;
		}

		// ---- coroutines ----
		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e, string method) {
			if (!mb.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!"); return null; }
			Coroutine co = new Coroutine { owner = mb, method = method };
			co.stack.Push(e);
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co) {
			while (!co.done) {
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); } catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
				if (co.done) return;
				if (!more) {
					co.stack.Pop();
					if (co.stack.Count > 0) continue;
					co.done = true;
					foreach (Coroutine w in coroutines.ToArray()) if (w.wait == co && !w.done) Advance(w);
					return;
				}
				object cur = top.Current;
				if (cur is IEnumerator) { co.stack.Push((IEnumerator)cur); continue; }
				co.wait = cur;
				co.frame = Time.frameCount;
				co.atEnd = inEndPhase;
				if (cur is WaitForSeconds) co.due = Time.time + ((WaitForSeconds)cur).seconds;
				return;
			}
		}
		static void RunCoroutines(bool endOfFrame) {
			inEndPhase = endOfFrame;
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done) continue;
				if (!Object.Alive(co.owner) || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				object w = co.wait;
				bool ready;
				if (w is WaitForEndOfFrame) ready = endOfFrame && (co.frame < Time.frameCount || !co.atEnd);
				else if (endOfFrame) ready = false;
				else if (w is Coroutine) ready = ((Coroutine)w).done;
				else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
				else ready = co.frame < Time.frameCount && (!(w is WaitForSeconds) || Time.time >= co.due);
				if (ready) Advance(co);
			}
			inEndPhase = false;
		}

		// ---- scenes ----
		internal static void LoadLevel(string name, bool additive) {
			Action build;
			if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); return; }
			if (!additive) {
				foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.tr.m_Parent == null && !g.keep) DestroyNow(g);
			}
			deferDepth++;
			try { build(); } finally { EndDefer(); }
		}
		internal static void QueueLoad(string name, AsyncOperation op) { pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op)); }

		// ---- Instantiate: a deep copy of the serialized state, with references inside the copy re-pointed ----
		internal static Object Clone(Object original, Vector3? position, Quaternion rotation) {
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original is Component ? ((Component)original).gameObject : original as GameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (src == null) {
				Object o = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, o, map, 0);
				o.name = original.name + "(Clone)";
				return o;
			}
			deferDepth++;
			try {
				GameObject root = CloneTree(src, null, map);
				foreach (KeyValuePair<object, object> kv in map.ToArray()) if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map, 0);
				root.name = src.name + "(Clone)";
				if (src.tr.m_Parent != null) { root.tr.position = src.tr.position; root.tr.rotation = src.tr.rotation; }
				if (position.HasValue) { root.tr.position = position.Value; root.tr.rotation = rotation; }
				return (Object)map[original];
			} finally { EndDefer(); }
		}
		static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<object, object> map) {
			GameObject g = new GameObject(src.name);
			g.tag = src.tag; g.layer = src.layer; g.self = src.self;
			map[src] = g; map[src.tr] = g.tr;
			if (parent != null) { g.tr.m_Parent = parent.tr; parent.tr.children.Add(g.tr); }
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				map[c] = n;
				g.Attach(n);
			}
			foreach (Transform t in src.tr.children) CloneTree(t.go, g, map);
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		// Unity's serialized fields: public or [SerializeField], not static/const/readonly/[NonSerialized], inherited ones too.
		internal static FieldInfo[] SerializedFields(Type type) {
			FieldInfo[] fs;
			if (!fieldCache.TryGetValue(type, out fs)) {
				List<FieldInfo> l = new List<FieldInfo>();
				bool engineStruct = type.IsValueType && type.Namespace == "UnityEngine";
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || engineStruct || f.IsDefined(typeof(SerializeField), true))) l.Add(f);
				fieldCache[type] = fs = l.ToArray();
			}
			return fs;
		}
		static readonly object Skip = new object();
		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth) {
			foreach (FieldInfo f in SerializedFields(from.GetType())) {
				object v = CopyValue(f.GetValue(from), f.FieldType, map, depth);
				if (v != Skip) f.SetValue(to, v);
			}
		}
		static object CopyValue(object v, Type type, Dictionary<object, object> map, int depth) {
			if (v == null) return null;
			if (v is Object) { object m; return map.TryGetValue(v, out m) ? m : v; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (depth > 7) return Skip;
			if (t.IsArray && t.GetArrayRank() == 1) {
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), t.GetElementType(), map, depth + 1); n.SetValue(e == Skip ? null : e, i); }
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList l = (IList)v, n = (IList)Activator.CreateInstance(t);
				foreach (object e in l) { object c = CopyValue(e, t.GetGenericArguments()[0], map, depth + 1); n.Add(c == Skip ? null : c); }
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)) {
				object n = New(t);
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return Skip;
		}

		// ---- Resources.Load of a ScriptableObject: Resources/<name>.json beside the app ----
		internal static Object LoadJson(Type type, string name) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", name + ".json");
			if (!File.Exists(file)) return null;
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = Path.GetFileName(name);
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
				ReadFields(o, doc.RootElement);
			return o;
		}
		static void ReadFields(object o, JsonElement j) {
			if (j.ValueKind != JsonValueKind.Object) return;
			foreach (FieldInfo f in SerializedFields(o.GetType())) {
				JsonElement v;
				if (j.TryGetProperty(f.Name, out v)) f.SetValue(o, ReadValue(v, f.FieldType));
			}
		}
		static object ReadValue(JsonElement j, Type t) {
			if (j.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return j.ValueKind == JsonValueKind.String ? j.GetString() : j.GetRawText();
			if (t == typeof(bool)) return j.ValueKind == JsonValueKind.Number ? j.GetDouble() != 0 : j.GetBoolean();
			if (t.IsEnum) return j.ValueKind == JsonValueKind.String ? Enum.Parse(t, j.GetString(), true) : Enum.ToObject(t, j.GetInt64());
			if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(j.ValueKind == JsonValueKind.String ? (object)j.GetString() : j.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t)) return j.ValueKind == JsonValueKind.String ? Resources.Load(j.GetString(), t) : null;
			if (t.IsArray) {
				Type et = t.GetElementType();
				Array a = Array.CreateInstance(et, j.GetArrayLength());
				int i = 0;
				foreach (JsonElement e in j.EnumerateArray()) a.SetValue(ReadValue(e, et), i++);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList l = (IList)Activator.CreateInstance(t);
				foreach (JsonElement e in j.EnumerateArray()) l.Add(ReadValue(e, t.GetGenericArguments()[0]));
				return l;
			}
			object o = New(t);
			ReadFields(o, j);
			return o;
		}
		// As Unity does: the parameterless constructor when there is one, else an object with no constructor run.
		static object New(Type t) {
			return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}
	}
}
