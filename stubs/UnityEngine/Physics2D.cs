// Stand-in for Unity's 2D physics, plain: boxes and circles as axis-aligned bounds, dynamic
// bodies fall and stop on solid colliders, trigger overlaps and collisions send their messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	public struct LayerMask
	{
		public int value;
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		/// <summary>Layer names are given numbers from 8 up on first use.</summary>
		public static int NameToLayer(string name)
		{
			int i = names.IndexOf(name);
			if (i >= 0) return i;
			while (names.Count < 8) names.Add("");
			names.Add(name);
			return names.Count - 1;
		}
		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames) m |= 1 << NameToLayer(n);
			return m;
		}
	}

	public struct ContactFilter2D
	{
		public bool useLayerMask;
		public LayerMask layerMask;
		public void SetLayerMask(LayerMask mask) { layerMask = mask; useLayerMask = true; }
		internal bool Accepts(Collider2D c)
		{
			if (useLayerMask && (layerMask.value & (1 << c.gameObject.layer)) == 0) return false;
			return true;
		}
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
		public Vector2 normal;
		public Collider2D collider;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public ContactPoint2D[] contacts;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public struct Bounds
	{
		public Vector2 min, max;
		public bool Overlaps(Bounds o, float eps = 0f) { return min.x - eps < o.max.x && o.min.x - eps < max.x && min.y - eps < o.max.y && o.min.y - eps < max.y; }
		public Vector2 center => (min + max) / 2f;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;
		public float mass = 1f;
		public bool simulated = true;
		public bool freezeRotation;
		public RigidbodyType2D bodyType;
		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			if (bodyType != RigidbodyType2D.Dynamic) return;
			velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
		}
		/// <summary>True while one of this body's colliders touches the given collider.</summary>
		public bool IsTouching(Collider2D other)
		{
			if (other == null || !other.Live) return false;
			foreach (Collider2D c in gameObject.GetComponentsInChildren<Collider2D>())
				if (c.Live && !c.isTrigger && c != other && c.bounds.Overlaps(other.bounds, Physics2D.ContactSlop)) return true;
			return false;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
		internal bool Live => !destroyed && enabled && gameObject != null && gameObject.activeInHierarchy;
		internal virtual Vector2 HalfSize => Vector2.zero;
		internal Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector2 c = transform.TransformPoint(new Vector3(offset.x, offset.y, 0));
				Vector2 h = new Vector2(HalfSize.x * Math.Abs(s.x), HalfSize.y * Math.Abs(s.y));
				return new Bounds { min = c - h, max = c + h };
			}
		}
		public bool IsTouching(Collider2D other) { return Live && other != null && other.Live && bounds.Overlaps(other.bounds, Physics2D.ContactSlop); }
		/// <summary>Fills results with the colliders that overlap this one and pass the filter.</summary>
		public int OverlapCollider(ContactFilter2D filter, Collider2D[] results)
		{
			int n = 0;
			if (!Live) return 0;
			foreach (Collider2D c in Physics2D.All())
			{
				if (n >= results.Length) break;
				if (c == this || !filter.Accepts(c)) continue;
				if (bounds.Overlaps(c.bounds)) results[n++] = c;
			}
			return n;
		}
	}
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector2 HalfSize => size / 2f;
	}
	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		/// <summary>
		/// A circle is tested as its bounding square, so near its corners it touches things that
		/// Unity's round shape would miss.
		/// </summary>
		internal override Vector2 HalfSize => new Vector2(radius, radius);
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		internal const float ContactSlop = 0.02f;
		static readonly HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();

		internal static Collider2D[] All()
		{
			var list = new List<Collider2D>();
			foreach (GameObject g in Engine.Live())
				if (g.activeInHierarchy)
					foreach (Component c in g.components) if (c is Collider2D col && col.Live) list.Add(col);
			return list.ToArray();
		}

		static Physics2D()
		{
			Engine.PhysicsStep += Step;
			Engine.OnResetInternal += () => overlaps.Clear();
		}
		internal static void Init() { }

		static void Step(float dt)
		{
			Collider2D[] cols = All();
			var bodies = cols.Select(c => c.attachedRigidbody).Where(b => b != null && b.simulated && b.gameObject.activeInHierarchy).Distinct().ToArray();
			foreach (Rigidbody2D b in bodies)
			{
				if (b.bodyType == RigidbodyType2D.Static) continue;
				if (b.bodyType == RigidbodyType2D.Dynamic) b.velocity += gravity * b.gravityScale * dt;
				b.position = b.position + b.velocity * dt;
				if (b.bodyType == RigidbodyType2D.Dynamic) Solve(b, cols);
			}
			// trigger and collision enter/exit by overlap
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++)
				{
					Collider2D a = cols[i], c = cols[j];
					if (!a.Live || !c.Live) continue;
					Rigidbody2D ra = a.attachedRigidbody, rc = c.attachedRigidbody;
					// Any pair with at least one body reports contacts here, including kinematic
					// against kinematic or static, which Unity by default does not report.
					if ((ra == null && rc == null) || ra == rc) continue;
					bool trigger = a.isTrigger || c.isTrigger;
					if (!a.bounds.Overlaps(c.bounds, trigger ? 0f : ContactSlop)) continue;
					var key = (a, c);
					now.Add(key);
					// An ongoing solid contact sends nothing here, unlike Unity, which sends
					// OnCollisionStay2D each step.
					if (overlaps.Contains(key)) { if (trigger) { Send(a, "OnTriggerStay2D", c); Send(c, "OnTriggerStay2D", a); } continue; }
					if (trigger) { Send(a, "OnTriggerEnter2D", c); Send(c, "OnTriggerEnter2D", a); }
					else { Send(a, "OnCollisionEnter2D", Collide(a, c)); Send(c, "OnCollisionEnter2D", Collide(c, a)); }
				}
			foreach (var key in overlaps)
				if (!now.Contains(key))
				{
					Collider2D a = key.Item1, c = key.Item2;
					if (a.isTrigger || c.isTrigger) { Send(a, "OnTriggerExit2D", c); Send(c, "OnTriggerExit2D", a); }
					else { Send(a, "OnCollisionExit2D", Collide(a, c)); Send(c, "OnCollisionExit2D", Collide(c, a)); }
				}
			overlaps.Clear();
			overlaps.UnionWith(now);
		}

		// Pushes a dynamic body out of solid colliders along the shallower axis and stops it there.
		static void Solve(Rigidbody2D b, Collider2D[] cols)
		{
			foreach (Collider2D mine in cols)
			{
				if (mine.attachedRigidbody != b || mine.isTrigger || !mine.Live) continue;
				foreach (Collider2D other in cols)
				{
					if (other.isTrigger || !other.Live || other.attachedRigidbody == b) continue;
					Rigidbody2D ob = other.attachedRigidbody;
					// Dynamic bodies are never pushed apart from each other here, unlike Unity,
					// where they collide.
					if (ob != null && ob.bodyType == RigidbodyType2D.Dynamic) continue;
					Bounds m = mine.bounds, o = other.bounds;
					if (!m.Overlaps(o)) continue;
					float dx = Math.Min(m.max.x - o.min.x, o.max.x - m.min.x);
					float dy = Math.Min(m.max.y - o.min.y, o.max.y - m.min.y);
					Vector2 p = b.position;
					if (dy <= dx)
					{
						bool up = m.center.y >= o.center.y;
						p.y += up ? dy : -dy;
						if (up ? b.velocity.y < 0 : b.velocity.y > 0) b.velocity.y = 0;
					}
					else
					{
						bool right = m.center.x >= o.center.x;
						p.x += right ? dx : -dx;
						if (right ? b.velocity.x < 0 : b.velocity.x > 0) b.velocity.x = 0;
					}
					b.position = p;
				}
			}
		}

		static Collision2D Collide(Collider2D self, Collider2D other)
		{
			Bounds a = self.bounds, o = other.bounds;
			Vector2 point = new Vector2(Math.Max(a.min.x, o.min.x) / 2f + Math.Min(a.max.x, o.max.x) / 2f, Math.Max(a.min.y, o.min.y) / 2f + Math.Min(a.max.y, o.max.y) / 2f);
			var cp = new ContactPoint2D { point = point, normal = (a.center - o.center).normalized, collider = other };
			return new Collision2D { collider = other, contacts = new[] { cp } };
		}

		// To the collider's object and, as Unity does, to the object of its attached body.
		static void Send(Collider2D target, string message, object arg)
		{
			if (!target.Live) return;
			GameObject body = target.attachedRigidbody?.gameObject;
			foreach (GameObject g in body != null && body != target.gameObject ? new[] { target.gameObject, body } : new[] { target.gameObject })
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour m && m.isActiveAndEnabled) Engine.Call(m, message, arg);
		}
	}
}
