// Stands in for Unity's engine (UnityEngine): plain 2D physics (overlapping collider bounds send trigger/collision
// messages, rigidbodies move by their velocity, raycasts test the same bounds; no forces, no solver) and 3D ray tests.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class PhysicsMaterial2D : Object { }

	public class Collider2D : Behaviour {
		[SerializeField] internal bool m_IsTrigger;
		[SerializeField] internal PhysicsMaterial2D m_Material;
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public PhysicsMaterial2D sharedMaterial { get { return m_Material; } set { m_Material = value; } }
		/// <summary>
		/// The shape is centred on the transform's position with no offset, because this stub has
		/// none. Unity's 2D colliders shift that centre by their offset.
		/// </summary>
		internal Vector2 worldCenter { get { return transform.position; } }
		internal Vector2 scale { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }
		// Distance along a unit ray to this shape grown by r (0 when the origin is inside), or -1.
		internal virtual float Cast(Vector2 o, Vector2 d, float r) { return -1; }
		internal virtual bool Overlaps(Collider2D other) { return false; }
		internal Rigidbody2D attachedRigidbody {
			get { for (Transform t = transform; t != null; t = t.m_Parent) { Rigidbody2D b = t.go.GetComponent<Rigidbody2D>(); if (b != null) return b; } return null; }
		}
	}

	public sealed class BoxCollider2D : Collider2D {
		[SerializeField] internal Vector2 m_Size = new Vector2(1, 1);
		public Vector2 size { get { return m_Size; } set { m_Size = value; } }
		/// <summary>
		/// Boxes stay axis-aligned because the half extents use the absolute lossy scale but not
		/// the rotation, whereas Unity's BoxCollider2D turns with its transform.
		/// </summary>
		internal Vector2 half { get { Vector2 s = scale; return new Vector2(m_Size.x * s.x / 2, m_Size.y * s.y / 2); } }
		internal override float Cast(Vector2 o, Vector2 d, float r) {
			Vector2 c = worldCenter, h = half;
			float lo = 0, hi = float.PositiveInfinity;
			if (!Slab(o.x, d.x, c.x - h.x - r, c.x + h.x + r, ref lo, ref hi) || !Slab(o.y, d.y, c.y - h.y - r, c.y + h.y + r, ref lo, ref hi)) return -1;
			return lo;
		}
		internal static bool Slab(float o, float d, float min, float max, ref float lo, ref float hi) {
			if (Math.Abs(d) < 1E-9f) return o >= min && o <= max;
			float a = (min - o) / d, b = (max - o) / d;
			if (a > b) { float t = a; a = b; b = t; }
			lo = Math.Max(lo, a); hi = Math.Min(hi, b);
			return lo <= hi;
		}
		internal override bool Overlaps(Collider2D other) {
			Vector2 c = worldCenter, h = half;
			BoxCollider2D b = other as BoxCollider2D;
			if (b != null) { Vector2 oc = b.worldCenter, oh = b.half; return Math.Abs(c.x - oc.x) <= h.x + oh.x && Math.Abs(c.y - oc.y) <= h.y + oh.y; }
			CircleCollider2D ci = other as CircleCollider2D;
			if (ci == null) return false;
			Vector2 p = ci.worldCenter, q = new Vector2(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y));
			return (p - q).sqrMagnitude <= ci.worldRadius * ci.worldRadius;
		}
	}

	public sealed class CircleCollider2D : Collider2D {
		[SerializeField] internal float m_Radius = 0.5f;
		internal float worldRadius { get { Vector2 s = scale; return m_Radius * Math.Max(s.x, s.y); } }
		internal override float Cast(Vector2 o, Vector2 d, float r) {
			Vector2 m = o - worldCenter;
			float rr = worldRadius + r, c = m.sqrMagnitude - rr * rr;
			if (c <= 0) return 0;
			float b = m.x * d.x + m.y * d.y, disc = b * b - c;
			if (b > 0 || disc < 0 || d.sqrMagnitude < 1E-12f) return -1;
			return -b - (float)Math.Sqrt(disc);
		}
		internal override bool Overlaps(Collider2D other) {
			if (other is BoxCollider2D) return other.Overlaps(this);
			CircleCollider2D c = (CircleCollider2D)other;
			float r = worldRadius + c.worldRadius;
			return (worldCenter - c.worldCenter).sqrMagnitude <= r * r;
		}
	}

	public class Collision2D {
		internal Collider2D other;
		public Collider2D collider { get { return other; } }
		public GameObject gameObject { get { return other.gameObject; } }
	}

	public sealed class Rigidbody2D : Component {
		[SerializeField] internal Vector2 m_Velocity;
		[SerializeField] internal float m_GravityScale = 1;
		internal bool sleeping;
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; sleeping = false; } }
		public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
		public void Sleep() { sleeping = true; }
		public void WakeUp() { sleeping = false; }
	}

	public struct RaycastHit2D {
		internal Collider2D m_Collider;
		internal Vector2 m_Point;
		internal float distance;
		public Collider2D collider { get { return m_Collider; } }
		public Vector2 point { get { return m_Point; } set { m_Point = value; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
	}

	public class Physics2D {
		static bool hitTriggers;
		// The project's setting: trigger hits are off (RunnerController turns them on for one cast and back).
		public static bool raycastsHitTriggers { get { return hitTriggers; } set { hitTriggers = value; } }
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		internal static void Reset() { hitTriggers = false; contacts.Clear(); }

		static List<Collider2D> Colliders(List<Rigidbody2D> bodies) {
			List<Collider2D> l = new List<Collider2D>();
			foreach (GameObject g in Engine.objects.ToArray()) {
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.components) {
					if (c is Collider2D && ((Collider2D)c).m_Enabled) l.Add((Collider2D)c);
					else if (bodies != null && c is Rigidbody2D) bodies.Add((Rigidbody2D)c);
				}
			}
			return l;
		}

		internal static void Step() {
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			List<Collider2D> cols = Colliders(bodies);
			foreach (Rigidbody2D b in bodies) if (!b.sleeping) b.transform.position += (Vector3)(b.m_Velocity * Time.deltaTime);
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			Rigidbody2D[] rb = cols.ConvertAll(c => c.attachedRigidbody).ToArray();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++) {
					if ((rb[i] == null && rb[j] == null) || rb[i] == (object)rb[j] || cols[i].go == cols[j].go) continue;
					if (cols[i].Overlaps(cols[j])) now.Add((cols[i], cols[j]));
				}
			foreach (var p in now) Message(p, contacts.Contains(p) ? "Stay2D" : "Enter2D");
			foreach (var p in contacts) if (!now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed) Message(p, "Exit2D");
			contacts = now;
		}
		static void Message((Collider2D, Collider2D) p, string kind) {
			Collider2D a = p.Item1, b = p.Item2;
			if (a.destroyed || b.destroyed) return;
			if (a.m_IsTrigger || b.m_IsTrigger) {
				Engine.Send(a.go, "OnTrigger" + kind, b);
				Engine.Send(b.go, "OnTrigger" + kind, a);
			} else {
				Engine.Send(a.go, "OnCollision" + kind, new Collision2D { other = b });
				Engine.Send(b.go, "OnCollision" + kind, new Collision2D { other = a });
			}
		}

		static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float radius, float distance, int layerMask) {
			Vector2 d = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Colliders(null)) {
				if ((layerMask & (1 << c.go.layer)) == 0 || (c.m_IsTrigger && !hitTriggers)) continue;
				float t = c.Cast(origin, d, radius);
				if (t >= 0 && t <= distance) hits.Add(new RaycastHit2D { m_Collider = c, m_Point = origin + d * t, distance = t });
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits;
		}
		const int DefaultRaycastLayers = ~(1 << 2);
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
			List<RaycastHit2D> h = Cast(origin, direction, 0, distance, layerMask);
			return h.Count > 0 ? h[0] : default(RaycastHit2D);
		}
		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction) {
			List<RaycastHit2D> h = Cast(origin, direction, radius, float.PositiveInfinity, DefaultRaycastLayers);
			return h.Count > 0 ? h[0] : default(RaycastHit2D);
		}
		public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results) {
			List<RaycastHit2D> h = Cast(origin, direction, 0, float.PositiveInfinity, DefaultRaycastLayers);
			int n = Math.Min(h.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = h[i];
			return n;
		}
	}

	public class Collider : Component {
		[SerializeField] internal bool m_Enabled = true;
		[SerializeField] internal Vector3 m_Size = Vector3.one;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>
		/// For every collider type, bounds is a box of m_Size times the absolute lossy scale,
		/// centred on the position, with rotation ignored. Unity's bounds enclose the actual shape
		/// in world space.
		/// </summary>
		public Bounds bounds { get { Vector3 s = transform.lossyScale; return new Bounds(transform.position, new Vector3(Math.Abs(m_Size.x * s.x), Math.Abs(m_Size.y * s.y), Math.Abs(m_Size.z * s.z))); } }
	}

	public struct RaycastHit {
		internal Collider m_Collider;
		Vector3 m_Point;
		float m_Distance;
		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
	}

	public class Physics {
		public static RaycastHit[] RaycastAll(Ray ray, float distance) {
			List<RaycastHit> l = new List<RaycastHit>();
			Vector3 o = ray.origin, d = ray.direction;
			foreach (GameObject g in Engine.objects.ToArray()) {
				if (g.destroyed || !g.activeInHierarchy || g.layer == 2) continue;
				foreach (Component c in g.components) {
					Collider col = c as Collider;
					if (col == null || !col.m_Enabled) continue;
					Bounds b = col.bounds;
					float lo = 0, hi = float.PositiveInfinity;
					if (BoxCollider2D.Slab(o.x, d.x, b.min.x, b.max.x, ref lo, ref hi) && BoxCollider2D.Slab(o.y, d.y, b.min.y, b.max.y, ref lo, ref hi)
						&& BoxCollider2D.Slab(o.z, d.z, b.min.z, b.max.z, ref lo, ref hi) && lo <= distance)
						l.Add(new RaycastHit { m_Collider = col, point = o + d * lo, distance = lo });
				}
			}
			return l.ToArray();
		}
	}
}
