// Stands in for Unity's engine (UnityEngine): the object model (Object, GameObject, Component, Transform, Behaviour, ScriptableObject).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum SendMessageOptions { DontRequireReceiver = 1 }

	public class Object {
		static int nextId;
		internal readonly int id = ++nextId;
		internal bool destroyed;
		string m_Name = "";

		public string name {
			get { Component c = this as Component; return c != null ? c.gameObject.name : m_Name; }
			set { Component c = this as Component; if (c != null) c.gameObject.name = value; else m_Name = value; }
		}
		internal static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

		public static bool operator ==(Object x, Object y) {
			if ((object)x == null) return !Alive(y);
			if ((object)y == null) return !Alive(x);
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return Alive(exists); }
		public override bool Equals(object o) { return (o == null || o is Object) && this == (Object)o; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (Alive(obj)) Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DontDestroyOnLoad(Object target) {
			// The keep flag is set on any GameObject, child or root. Unity's DontDestroyOnLoad
			// only works on root objects and warns for the others.
			GameObject g = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (g != null) g.keep = true;
		}
		public static Object Instantiate(Object original) { return Engine.Clone(original, null, default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
	}

	public class ScriptableObject : Object { }

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public bool active { get { return go.active; } set { go.active = value; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public bool CompareTag(string tag) { return go.CompareTag(tag); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value, default(SendMessageOptions)); }
	}

	public class Behaviour : Component {
		[SerializeField] internal bool m_Enabled = true;
		public bool enabled {
			get { return m_Enabled; }
			// Here only a MonoBehaviour reacts to the change, and only once it is awoken, not
			// destroyed and active in the hierarchy. Any other Behaviour just stores the flag,
			// whereas in Unity disabling a built-in behaviour such as a Camera also stops its
			// work.
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awoken && !destroyed && go.activeInHierarchy) Engine.SetEnabledState(mb, value);
			}
		}
	}

	public class Transform : Component, IEnumerable {
		[SerializeField] internal Vector3 m_LocalPosition;
		[SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 position {
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		/// <summary>
		/// lossyScale is internal here and public in Unity. It multiplies the parents' scales axis
		/// by axis and ignores their rotation, so under a rotated, non-uniformly scaled parent it
		/// can differ from Unity's value.
		/// </summary>
		internal Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }
		/// <summary>
		/// TransformPoint and InverseTransformPoint are internal in this stub and public in Unity.
		/// </summary>
		internal Vector3 TransformPoint(Vector3 p) {
			Vector3 v = m_LocalRotation.Rotate(Vector3.Scale(m_LocalScale, p)) + m_LocalPosition;
			return m_Parent == null ? v : m_Parent.TransformPoint(v);
		}
		internal Vector3 InverseTransformPoint(Vector3 p) {
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_LocalRotation).Rotate(p - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		// As Unity 4: the world position, rotation and scale stay.
		public Transform parent {
			get { return m_Parent; }
			set {
				if (value == m_Parent) return;
				for (Transform t = value; t != null; t = t.m_Parent) if (t == this) return;
				bool was = go.activeInHierarchy;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				if (m_Parent != null) m_Parent.children.Remove(this);
				m_Parent = value;
				if (value != null) value.children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				Engine.ActiveChanged(go, was);
			}
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform found = null;
				foreach (Transform c in t.children) if (c.go.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		public void Rotate(Vector3 eulerAngles) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulerAngles); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo) {
			if (relativeTo == Space.World) rotation = Quaternion.Euler(eulerAngles) * rotation;
			else Rotate(eulerAngles);
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal readonly Transform tr;
		internal bool self = true, keep, isAsset;
		string m_Tag = "Untagged";
		int m_Layer;

		public GameObject(string name) {
			this.name = name;
			isAsset = Engine.assetDepth > 0;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			if (!isAsset) Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		/// <summary>
		/// Any string is stored as the tag here, while Unity throws when the tag is not defined in
		/// the project.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		/// <summary>
		/// Any number is kept as the layer here, while Unity logs an error for a layer outside 0 to
		/// 31.
		/// </summary>
		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		/// <summary>
		/// An undefined tag simply compares false in this stub, whereas Unity logs an error for it.
		/// </summary>
		public bool CompareTag(string tag) { return m_Tag == tag; }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && (tr.m_Parent == null || tr.m_Parent.go.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value) {
			if (self == value) return;
			bool was = activeInHierarchy;
			self = value;
			Engine.ActiveChanged(this, was);
		}

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) {
			Type t = Engine.FindType(className);
			if (t == null) { Debug.LogError("AddComponent asking for invalid class name '" + className + "'"); return null; }
			return AddComponent(t);
		}
		public Component AddComponent(Type componentType) {
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			return c;
		}
		internal void Attach(Component c) {
			c.go = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !isAsset) Engine.Added(mb);
			if (c is Animator && !isAsset) Engine.animators.Add((Animator)c);
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : Component {
			List<T> l = new List<T>();
			foreach (Component c in components) if (c is T) l.Add((T)c);
			return l.ToArray();
		}
		public T GetComponentInChildren<T>() where T : Component {
			T[] a = GetComponentsInChildren<T>(false);
			return a.Length > 0 ? a[0] : null;
		}
		public T GetComponentInParent<T>() where T : Component {
			for (Transform t = tr; t != null; t = t.m_Parent) {
				if (!t.go.activeInHierarchy) continue;
				T c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component {
			List<T> l = new List<T>();
			Collect(l, includeInactive);
			return l.ToArray();
		}
		void Collect<T>(List<T> l, bool inactive) where T : Component {
			if (!inactive && !activeInHierarchy) return;
			foreach (Component c in components) if (c is T) l.Add((T)c);
			foreach (Transform ch in tr.children) ch.go.Collect(l, inactive);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, default(SendMessageOptions)); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			Engine.Require(Engine.Send(this, methodName, value), methodName, options);
		}
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) {
			bool got = false;
			for (Transform t = tr; t != null; t = t.m_Parent) got |= Engine.Send(t.go, methodName, value);
			Engine.Require(got, methodName, options);
		}
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
			Engine.Require(Broadcast(methodName, parameter), methodName, options);
		}
		bool Broadcast(string m, object p) {
			bool got = Engine.Send(this, m, p);
			foreach (Transform ch in tr.children.ToArray()) got |= ch.go.Broadcast(m, p);
			return got;
		}

		public static GameObject Find(string name) {
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject g in Engine.objects.ToArray()) {
				if (g.destroyed || g.name != path[path.Length - 1] || !g.activeInHierarchy) continue;
				Transform t = g.tr;
				int i = path.Length - 2;
				for (; i >= 0; i--) { t = t.m_Parent; if (t == null || t.go.name != path[i]) break; }
				if (i < 0 && (!name.StartsWith("/") || t.m_Parent == null)) return g;
			}
			return null;
		}
		/// <summary>
		/// An undefined tag gives null here, and an empty array from FindGameObjectsWithTag, while
		/// Unity throws for both.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			GameObject[] a = FindGameObjectsWithTag(tag);
			return a.Length > 0 ? a[0] : null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.objects.FindAll(g => !g.destroyed && g.m_Tag == tag && g.activeInHierarchy).ToArray();
		}
	}
}
