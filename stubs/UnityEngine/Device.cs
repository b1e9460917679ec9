// Stands in for Unity's engine (UnityEngine): application, time, input, player prefs, resources, logging and device
// parts (Android JNI and Unity Ads are plain stand-ins: calls are logged, no ad is ever ready; WWWForm keeps no data).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public enum RuntimePlatform { Android = 11 }
	public enum SystemLanguage { English = 10 }
	public enum DeviceType { Handheld = 1 }

	public sealed class Application {
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string persistentDataPath {
			get {
				// The folder is the one named by an environment variable, else userdata under the
				// working directory, and it is created on each read. Unity gives a fixed
				// per-application folder chosen by the platform.
				string p = Environment.GetEnvironmentVariable("LORVINEX_DATA");
				p = Path.GetFullPath(string.IsNullOrEmpty(p) ? "userdata" : p);
				Directory.CreateDirectory(p);
				return p;
			}
		}
		/// <summary>
		/// This is always Android here, whatever the host, whereas Unity reports the platform that
		/// is actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate { get; set; } = -1;
		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
		public static void Quit() { Engine.QuitRequested = true; }
		public static void LoadLevel(string name) { Engine.QueueLoad(name, null); }
		public static void LoadLevelAdditive(string name) { Engine.LoadLevel(name, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) {
			AsyncOperation op = new AsyncOperation();
			Engine.QueueLoad(levelName, op);
			return op;
		}
	}

	public sealed class Time {
		static float t, dt, udt, scale = 1;
		internal static int frameCount;
		public static float time { get { return t; } }
		/// <summary>
		/// This is the frame's scaled step even inside FixedUpdate, where Unity returns the fixed
		/// timestep instead.
		/// </summary>
		public static float deltaTime { get { return dt; } }
		public static float unscaledDeltaTime { get { return udt; } }
		public static float timeScale { get { return scale; } set { scale = value; } }
		internal static void Advance(float d) { frameCount++; udt = d; dt = d * scale; t += dt; }
		internal static void Reset() { t = dt = udt = 0; scale = 1; frameCount = 0; }
	}

	public enum KeyCode { Space = 32, Escape = 27, F = 102, L = 108, Q = 113, R = 114, V = 118, W = 119, RightArrow = 275, LeftArrow = 276, RightShift = 303, LeftShift = 304 }
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch {
		TouchPhase m_Phase;
		Vector2 m_Position;
		public TouchPhase phase { get { return m_Phase; } set { m_Phase = value; } }
		public Vector2 position { get { return m_Position; } set { m_Position = value; } }
	}

	public sealed class Input {
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
		static bool[] buttons = new bool[3], prevButtons = new bool[3];
		internal static bool[] nextMouse = new bool[3];
		internal static Vector3 mouse;
		static Touch[] touches = new Touch[0];
		internal static Touch[] nextTouches;

		internal static void SetKey(KeyCode k, bool down) { if (down) nextKeys.Add(k); else nextKeys.Remove(k); }
		internal static void Promote() {
			prevKeys = keys; keys = new HashSet<KeyCode>(nextKeys);
			prevButtons = buttons; buttons = (bool[])nextMouse.Clone();
			if (nextTouches != null) { touches = nextTouches; nextTouches = null; return; }
			List<Touch> l = new List<Touch>();
			foreach (Touch t in touches) {
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
				Touch n = t; n.phase = TouchPhase.Stationary; l.Add(n);
			}
			touches = l.ToArray();
		}
		internal static void Reset() {
			keys.Clear(); prevKeys.Clear(); nextKeys.Clear();
			buttons = new bool[3]; prevButtons = new bool[3]; nextMouse = new bool[3];
			mouse = Vector3.zero; touches = new Touch[0]; nextTouches = null;
		}
		static KeyCode Key(string name) {
			switch (name) {
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "space": return KeyCode.Space;
				case "escape": return KeyCode.Escape;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
			}
			// Any other name becomes the KeyCode of its first character, so "a" gives KeyCode 97.
			// Unity accepts its own full set of key names and throws for an unknown one.
			return (KeyCode)name[0];
		}

		public static bool anyKey { get { return keys.Count > 0 || Array.IndexOf(buttons, true) >= 0; } }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKey(string name) { return GetKey(Key(name)); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !prevKeys.Contains(key); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Key(name)); }
		public static bool GetKeyUp(string name) { KeyCode k = Key(name); return !keys.Contains(k) && prevKeys.Contains(k); }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttons[button] && !prevButtons[button]; }
		public static bool GetMouseButtonUp(int button) { return !buttons[button] && prevButtons[button]; }
		public static Vector3 mousePosition { get { return mouse; } }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public sealed class Screen {
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public sealed class SystemInfo {
		public static string deviceModel { get { return "LORVINEX stand-in device"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string deviceUniqueIdentifier { get { return "lorvinex-stand-in-device"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string processorType { get { return "stand-in"; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
	}

	public sealed class QualitySettings {
		public static int masterTextureLimit { get; set; }
		public static void SetQualityLevel(int index) { }
	}

	public sealed class PlayerPrefs {
		static Dictionary<string, int> ints;
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, int> Store {
			get {
				if (ints == null)
					ints = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, int>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, int>();
				return ints;
			}
		}
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return Store.TryGetValue(key, out v) ? v : defaultValue; }
		/// <summary>
		/// Every SetInt rewrites the whole file at once. Unity keeps changes in memory until
		/// PlayerPrefs.Save or a normal quit.
		/// </summary>
		public static void SetInt(string key, int value) { Store[key] = value; Save(); }
		internal static void Save() { if (ints != null) System.IO.File.WriteAllText(File, JsonSerializer.Serialize(ints)); }
		internal static void Load() { ints = null; }
	}

	public sealed class Resources {
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		internal static Object Load(string path, Type type) {
			Object a;
			if (Engine.assets.TryGetValue(path, out a) && Object.Alive(a)) {
				if (type.IsInstanceOfType(a)) return a;
				return a is GameObject && typeof(Component).IsAssignableFrom(type) ? ((GameObject)a).GetComponent(type) : null;
			}
			// Only registered assets and ScriptableObjects read from JSON can load, so anything
			// else, such as a texture, gives null here. Unity loads any asset kept under
			// Resources.
			if (!typeof(ScriptableObject).IsAssignableFrom(type)) return null;
			if (Engine.loaded.TryGetValue(path, out a) && Object.Alive(a)) return type.IsInstanceOfType(a) ? a : null;
			a = Engine.LoadJson(type, path);
			if (a != null) {
				Engine.loaded[path] = a;
				Engine.Call(a, "Awake", null, false);
				Engine.Call(a, "OnEnable", null, false);
			}
			return a;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
	}

	public sealed class Debug {
		static string Text(object m) { return m == null ? "Null" : m.ToString(); }
		public static void Log(object message) { Console.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		internal static void LogException(Exception e) { Console.WriteLine("Error: " + e); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public class StackTraceUtility {
		public static string ExtractStackTrace() { return Environment.StackTrace; }
	}

	public class UnityException : Exception {
		public UnityException() { }
	}

	public class AndroidJNI {
		public static int AttachCurrentThread() { Console.WriteLine("AndroidJNI.AttachCurrentThread"); return 0; }
	}

	public class AndroidJavaObject : IDisposable {
		internal string className;
		public void Dispose() { }
		public void CallStatic(string methodName, params object[] args) {
			Console.WriteLine("AndroidJavaObject.CallStatic " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) { this.className = className; }
	}

	public sealed class WWWForm {
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { }
	}
}

namespace UnityEngine.Advertisements {
	public enum ShowResult { Finished = 2 }

	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement {
		public static bool IsReady(string zoneId) { return false; }
		public static void Show(string zoneId, ShowOptions options) { Console.WriteLine("Advertisement.Show " + zoneId + ": no ad is ready"); }
	}
}
