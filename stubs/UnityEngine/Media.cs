// Stands in for Unity's engine (UnityEngine): camera (orthographic conversions), audio, renderers, textures and text
// as value holders (no rendering, no sound; art is a blank 1x1 unit), the animator playing its controller's states
// by their clips' lengths and events (nothing is drawn), immediate-mode drawing that draws nothing, and the Inspector
// attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public sealed class Camera : Behaviour {
		[SerializeField] internal float m_OrthographicSize = 5, m_Near = 0.3f;
		[SerializeField] internal Rect m_Rect = new Rect(0, 0, 1, 1);
		[SerializeField] internal RenderTexture m_Target;

		public static Camera main {
			get {
				foreach (GameObject g in Engine.objects.ToArray())
					if (!g.destroyed && g.CompareTag("MainCamera") && g.activeInHierarchy) {
						Camera c = g.GetComponent<Camera>();
						if (c != null && c.m_Enabled) return c;
					}
				return null;
			}
		}
		public static Camera[] allCameras {
			get {
				List<Camera> l = new List<Camera>();
				foreach (GameObject g in Engine.objects.ToArray())
					if (!g.destroyed && g.activeInHierarchy) foreach (Camera c in g.GetComponents<Camera>()) if (c.m_Enabled) l.Add(c);
				return l.ToArray();
			}
		}
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
		public RenderTexture targetTexture { get { return m_Target; } set { m_Target = value; } }
		public void Render() { }

		float sw { get { return m_Target != null ? m_Target.w : Screen.width; } }
		float sh { get { return m_Target != null ? m_Target.h : Screen.height; } }
		float aspect { get { return m_Rect.width * sw / (m_Rect.height * sh); } }
		// Orthographic, looking along +z from the camera's position.
		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 p = transform.position;
			return new Vector3((position.x - p.x) / (2 * m_OrthographicSize * aspect) + 0.5f, (position.y - p.y) / (2 * m_OrthographicSize) + 0.5f, position.z - p.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position) {
			Vector3 p = transform.position;
			return new Vector3(p.x + (position.x - 0.5f) * 2 * m_OrthographicSize * aspect, p.y + (position.y - 0.5f) * 2 * m_OrthographicSize, p.z + position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3((m_Rect.x + v.x * m_Rect.width) * sw, (m_Rect.y + v.y * m_Rect.height) * sh, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			return ViewportToWorldPoint(new Vector3((position.x / sw - m_Rect.x) / m_Rect.width, (position.y / sh - m_Rect.y) / m_Rect.height, position.z));
		}
		public Ray ScreenPointToRay(Vector3 position) {
			position.z = m_Near;
			// The direction is always world +z and the camera's rotation is ignored, unlike Unity,
			// where the ray follows the camera's forward axis.
			return new Ray(ScreenToWorldPoint(position), new Vector3(0, 0, 1));
		}
	}

	public sealed class AudioClip : Object {
		internal float m_Length;
		public float length { get { return m_Length; } }
	}

	public sealed class AudioSource : Behaviour {
		[SerializeField] internal AudioClip m_Clip;
		[SerializeField] internal bool m_Loop, m_Mute;
		[SerializeField] internal float m_Pitch = 1, m_Volume = 1;
		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = value; } }
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	// Plays the states of its controller: a state's clip runs for its length (times speed, on scaled time), fires its events
	// to the object's scripts as it passes them, then goes on to the state of its exit-time transition, if it has one.
	// An animator that is (re)activated starts again in the controller's default state. Without a controller it only
	// remembers the state last asked for.
	public sealed class Animator : Behaviour {
		[SerializeField] internal float m_Speed = 1;
		[SerializeField] internal RuntimeAnimatorController m_Controller;
		internal string state = "";
		internal float time;
		internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
		public void Play(string stateName) {
			string s = stateName.Substring(stateName.LastIndexOf('.') + 1);
			if (m_Controller != null && m_Controller.Find(s) == null) { Debug.LogWarning("Animator.GotoState: State could not be found"); return; }
			state = s;
			time = 0;
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = Current() }; }
		/// <summary>
		/// Always false here, since exit-time transitions switch state at once, unlike Unity, which
		/// returns true while a blended transition between states runs.
		/// </summary>
		public bool IsInTransition(int layerIndex) { return false; }
		/// <summary>
		/// The value is only stored: nothing in this stub reads parameters, unlike Unity, where a
		/// bool parameter can trigger a conditional transition.
		/// </summary>
		public void SetBool(string name, bool value) { parameters[name] = value; }
		internal void Rebind() { state = ""; time = 0; }

		string Current() { return state == "" && m_Controller != null && m_Controller.states.Count > 0 ? m_Controller.states[0].name : state; }
		internal void Step(float dt) {
			if (m_Controller == null || !m_Enabled || destroyed || !go.activeInHierarchy) return;
			RuntimeAnimatorController.State s = m_Controller.Find(Current());
			if (s == null) return;
			state = s.name;
			float from = time;
			time += dt * m_Speed;
			bool ended = time >= s.clip.length;
			foreach (AnimationEvent e in s.clip.events)
				if (e.time >= from && (e.time < time || ended) && state == s.name)
					if (!Engine.Send(go, e.functionName, null)) Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver!");
			if (ended && state == s.name && s.next != null) Play(s.next);
		}
	}

	public struct AnimatorStateInfo {
		internal string state;
		public bool IsName(string name) { return name == state || name.EndsWith("." + state); }
	}

	public sealed class AnimationEvent {
		public float time { get; set; }
		public string functionName { get; set; }
	}

	public sealed class AnimationClip : Object {
		internal readonly float length;
		internal readonly AnimationEvent[] events;
		// The host's part (the editor's): a clip of that length with its events.
		public AnimationClip(float length, params AnimationEvent[] events) { this.length = length; this.events = events; }
	}

	// The Animator Controller asset: its states, the first the default one. The host builds it as the editor saved it.
	public class RuntimeAnimatorController : Object {
		internal class State { internal string name, next; internal AnimationClip clip; }
		internal readonly List<State> states = new List<State>();
		// The host's part: a state playing the clip, and the state its exit-time transition goes to (null: none).
		public RuntimeAnimatorController AddState(string name, AnimationClip clip, string next) {
			states.Add(new State { name = name, clip = clip, next = next });
			return this;
		}
		internal State Find(string name) { return states.Find(s => s.name == name); }
	}

	public class Renderer : Component {
		// The host's part: the mesh's bounds about the pivot, a unit cube on it unless set.
		public Bounds meshBounds = new Bounds(Vector3.zero, Vector3.one);
		internal virtual Bounds localBounds { get { return meshBounds; } }
		public Bounds bounds {
			get {
				Bounds b = localBounds;
				Vector3 s = transform.lossyScale;
				// The size is scaled but not rotated, so a renderer turned 90 degrees about z
				// keeps its x and y extents, where Unity's world-space box would swap them.
				return new Bounds(transform.TransformPoint(b.center), new Vector3(Math.Abs(b.size.x * s.x), Math.Abs(b.size.y * s.y), Math.Abs(b.size.z * s.z)));
			}
		}
	}

	public sealed class SpriteRenderer : Renderer {
		[SerializeField] internal Sprite m_Sprite;
		[SerializeField] internal Color m_Color = Color.white;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		internal override Bounds localBounds { get { return m_Sprite != null ? m_Sprite.bounds : base.localBounds; } }
	}

	public sealed class Sprite : Object {
		internal Bounds m_Bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0));
		public Bounds bounds { get { return m_Bounds; } }
	}

	public sealed class TextMesh : Component {
		[SerializeField] internal string m_Text = "";
		[SerializeField] internal Color m_Color = Color.white;
		public string text { get { return m_Text; } set { m_Text = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Font : Object { }

	public enum TextureFormat { RGB24 = 3 }

	public class Texture : Object {
		internal int w, h;
	}

	public sealed class Texture2D : Texture {
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { w = width; h = height; }
		/// <summary>
		/// Copies nothing, unlike Unity, which reads pixels from the active render target, so the
		/// texture stays blank.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		// A blank (mid-grey) baseline JPEG of the texture's size: every 8x8 block is a zero DC difference and an end of block.
		public byte[] EncodeToJPG(int quality) {
			MemoryStream m = new MemoryStream();
			byte[] q = new byte[64];
			for (int i = 0; i < 64; i++) q[i] = 1;
			m.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xDB, 0, 67, 0 }, 0, 7);
			m.Write(q, 0, 64);
			m.Write(new byte[] { 0xFF, 0xC0, 0, 11, 8, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 1, 1, 0x11, 0 }, 0, 13);
			for (int t = 0; t < 2; t++) {
				m.Write(new byte[] { 0xFF, 0xC4, 0, 20, (byte)(t << 4), 1 }, 0, 6);
				m.Write(new byte[16], 0, 16);
			}
			m.Write(new byte[] { 0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0 }, 0, 10);
			int bits = ((w + 7) / 8) * ((h + 7) / 8) * 2;
			byte[] data = new byte[(bits + 7) / 8];
			if (bits % 8 != 0) data[data.Length - 1] = (byte)((1 << (8 - bits % 8)) - 1);
			m.Write(data, 0, data.Length);
			m.Write(new byte[] { 0xFF, 0xD9 }, 0, 2);
			return m.ToArray();
		}
	}

	public sealed class RenderTexture : Texture {
		public RenderTexture(int width, int height, int depth) { w = width; h = height; }
		public static RenderTexture active { get; set; }
		public bool Create() { return true; }
	}

	public class GUI {
		public static Color contentColor { get; set; }
		public static void Label(Rect position, string text) { }
	}

	public sealed class GL {
		public const int LINES = 1;
		public static void Begin(int mode) { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { }
		public static void End() { }
	}

	public sealed class Gizmos {
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public abstract class PropertyAttribute : Attribute { }
	/// <summary>
	/// These constructors drop their arguments, unlike Unity, whose attributes keep them in fields
	/// such as HeaderAttribute.header and RangeAttribute.min and max.
	/// </summary>
	public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	public class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height) { } }
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute(int lines) { } }
	public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } }
	public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		internal Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
