// Stand-in for the Unity engine's 2D physics (UnityEngine): plain, not Box2D. Bodies move by their
// velocity and slow down by their drag; boxes and circles (unrotated) overlap; an overlap with a
// trigger fires OnTriggerEnter2D/OnTriggerExit2D, and solid contacts bounce and fire
// OnCollisionEnter2D/OnCollisionStay2D. Physics2D.Raycast finds the collider under a point.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		/// <summary>
		/// Defaults to 1, a full rebound, where Unity's collider without a material has 0; Bounce
		/// uses only the first collider's value of a pair.
		/// </summary>
		public float bounciness = 1f;

		// The body on this object or on the nearest parent that has one.
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body) return body;
				return null;
			}
		}
		internal Vector2 center { get { return (Vector2)transform.position + Vector2Scale(offset, transform.lossyScale); } }
		internal static Vector2 Vector2Scale(Vector2 v, Vector3 s) { return new Vector2(v.x * Math.Abs(s.x), v.y * Math.Abs(s.y)); }
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

		/// <summary>
		/// The base gives false for any point, unlike Unity, which tests the point against every
		/// collider shape.
		/// </summary>
		public virtual bool OverlapPoint(Vector2 point) { return false; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		internal Vector2 half { get { return Vector2Scale(size, transform.lossyScale) * 0.5f; } }

		public override bool OverlapPoint(Vector2 point)
		{
			Vector2 d = point - center;
			return Math.Abs(d.x) <= half.x && Math.Abs(d.y) <= half.y;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
		public override bool OverlapPoint(Vector2 point) { return (point - center).magnitude <= worldRadius; }
	}

	/// <summary>
	/// There is no gravity or gravityScale here, unlike Unity, where a dynamic body falls under
	/// Physics2D.gravity by default.
	/// </summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		public Vector2 centerOfMass;
		internal Vector2 force;
		internal float torque;

		public void AddForce(Vector2 f) { force += f; }
		public void AddTorque(float t) { torque += t; }
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
		public Vector2 normal;
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		public Vector2 relativeVelocity { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics2D
	{
		static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		internal static void Reset() { touching.Clear(); }

		// The ray of an orthographic camera meets what lies under its origin; the nearest to the
		// camera wins.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			Collider2D best = null;
			foreach (Collider2D c in Colliders())
				if (c.OverlapPoint(origin) && (best == null || c.transform.position.z <= best.transform.position.z)) best = c;
			return new RaycastHit2D { collider = best };
		}

		static List<Collider2D> Colliders()
		{
			List<Collider2D> all = new List<Collider2D>();
			foreach (GameObject go in Driver.objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider2D col && col.Live) all.Add(col);
			return all;
		}

		internal static void Simulate(float dt)
		{
			List<Collider2D> all = Colliders();
			// Each collider's body, looked up once for the step and the pairs below.
			Rigidbody2D[] bodyOf = all.ConvertAll(c => c.attachedRigidbody).ToArray();
			HashSet<Rigidbody2D> bodies = new HashSet<Rigidbody2D>();
			foreach (Rigidbody2D rb in bodyOf)
			{
				// A kinematic body is skipped, so it doesn't move by its velocity, unlike Unity,
				// where a kinematic body still does and only ignores forces.
				if (rb == null || rb.isKinematic || !bodies.Add(rb)) continue;
				rb.velocity += rb.force / rb.mass * dt;
				// Torque is divided by mass, not by the moment of inertia Unity uses, and
				// centerOfMass plays no part.
				rb.angularVelocity += rb.torque / rb.mass * dt;
				rb.force = Vector2.zero;
				rb.torque = 0f;
				rb.velocity *= 1f / (1f + rb.drag * dt);
				rb.angularVelocity *= 1f / (1f + rb.angularDrag * dt);
				rb.transform.position += (Vector3)(rb.velocity * dt);
				rb.transform.localEulerAngles += new Vector3(0f, 0f, rb.angularVelocity * dt);
			}

			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			List<Action> messages = new List<Action>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider2D a = all[i], b = all[j];
					Rigidbody2D ra = bodyOf[i], rb = bodyOf[j];
					if ((ra == null && rb == null) || ra == rb) continue;
					Vector2 normal; float depth;
					if (!Overlap(a, b, out normal, out depth)) continue;
					(Collider2D, Collider2D) pair = (a, b);
					now.Add(pair);
					bool first = !touching.Contains(pair);
					if (a.isTrigger || b.isTrigger)
					{
						if (first) messages.Add(() => { Driver.SendAll(a.gameObject, "OnTriggerEnter2D", b); Driver.SendAll(b.gameObject, "OnTriggerEnter2D", a); });
						continue;
					}
					Vector2 relative = (rb == null ? Vector2.zero : rb.velocity) - (ra == null ? Vector2.zero : ra.velocity);
					Bounce(a, ra, rb, normal, depth);
					Vector2 point = ContactPoint(a, b, normal);
					string message = first ? "OnCollisionEnter2D" : "OnCollisionStay2D";
					Collision2D toA = new Collision2D { collider = b, rigidbody = rb, relativeVelocity = relative, contacts = new[] { new ContactPoint2D { point = point, normal = -normal } } };
					Collision2D toB = new Collision2D { collider = a, rigidbody = ra, relativeVelocity = -relative, contacts = new[] { new ContactPoint2D { point = point, normal = normal } } };
					messages.Add(() => { Driver.SendAll(a.gameObject, message, toA); Driver.SendAll(b.gameObject, message, toB); });
				}

			foreach ((Collider2D a, Collider2D b) in touching)
				if (!now.Contains((a, b)) && (a.isTrigger || b.isTrigger))
					messages.Add(() => { Driver.SendAll(a.gameObject, "OnTriggerExit2D", b); Driver.SendAll(b.gameObject, "OnTriggerExit2D", a); });
			touching.Clear();
			touching.UnionWith(now);
			foreach (Action send in messages) send();
		}

		// normal points from a to b; depth is how far they overlap along it.
		static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
		{
			normal = Vector2.zero; depth = 0f;
			Vector2 d = b.center - a.center;
			if (a is CircleCollider2D ca && b is CircleCollider2D cb)
			{
				float r = ca.worldRadius + cb.worldRadius;
				if (d.sqrMagnitude >= r * r) return false;
				normal = d.magnitude > 0f ? d.normalized : new Vector2(1f, 0f);
				depth = r - d.magnitude;
				return true;
			}
			if (a is BoxCollider2D ba && b is BoxCollider2D bb)
			{
				float ox = ba.half.x + bb.half.x - Math.Abs(d.x), oy = ba.half.y + bb.half.y - Math.Abs(d.y);
				if (ox <= 0f || oy <= 0f) return false;
				if (ox < oy) { normal = new Vector2(d.x < 0 ? -1f : 1f, 0f); depth = ox; }
				else { normal = new Vector2(0f, d.y < 0 ? -1f : 1f); depth = oy; }
				return true;
			}
			CircleCollider2D circle = a as CircleCollider2D ?? b as CircleCollider2D;
			BoxCollider2D box = a as BoxCollider2D ?? b as BoxCollider2D;
			if (circle == null || box == null) return false;
			Vector2 c = circle.center, bc = box.center, h = box.half;
			Vector2 nearest = new Vector2(Mathf.Clamp(c.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(c.y, bc.y - h.y, bc.y + h.y));
			Vector2 out1 = c - nearest;
			float rad = circle.worldRadius;
			if (out1.sqrMagnitude >= rad * rad) return false;
			Vector2 boxToCircle;
			if (out1.sqrMagnitude > 0f) { boxToCircle = out1.normalized; depth = rad - out1.magnitude; }
			else
			{
				Vector2 dc = c - bc;
				float px = h.x - Math.Abs(dc.x), py = h.y - Math.Abs(dc.y);
				boxToCircle = px < py ? new Vector2(dc.x < 0 ? -1f : 1f, 0f) : new Vector2(0f, dc.y < 0 ? -1f : 1f);
				depth = rad + Math.Min(px, py);
			}
			normal = a == box ? boxToCircle : -boxToCircle;
			return true;
		}

		static Vector2 ContactPoint(Collider2D a, Collider2D b, Vector2 normal)
		{
			if (a is CircleCollider2D ca) return ca.center + normal * ca.worldRadius;
			if (b is CircleCollider2D cb) return cb.center - normal * cb.worldRadius;
			return (a.center + b.center) * 0.5f;
		}

		// Pushes the bodies apart and reflects their speed along the normal.
		static void Bounce(Collider2D a, Rigidbody2D ra, Rigidbody2D rb, Vector2 normal, float depth)
		{
			float ia = ra == null || ra.isKinematic ? 0f : 1f / ra.mass;
			float ib = rb == null || rb.isKinematic ? 0f : 1f / rb.mass;
			if (ia + ib == 0f) return;
			if (ra != null) ra.transform.position -= (Vector3)(normal * (depth * ia / (ia + ib)));
			if (rb != null) rb.transform.position += (Vector3)(normal * (depth * ib / (ia + ib)));
			Vector2 va = ra == null ? Vector2.zero : ra.velocity, vb = rb == null ? Vector2.zero : rb.velocity;
			float closing = Vector2.Dot(vb - va, normal);
			if (closing >= 0f) return;
			float j = -(1f + a.bounciness) * closing / (ia + ib);
			if (ra != null) ra.velocity -= normal * (j * ia);
			if (rb != null) rb.velocity += normal * (j * ib);
		}
	}
}
