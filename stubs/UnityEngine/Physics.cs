// Stand-in for Unity's 2D physics (UnityEngine): box and circle colliders, trigger messages once a
// frame, layers that ignore each other, RaycastAll, and a Rigidbody2D with force and gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;
		internal Vector2 center => (Vector2)transform.position + offset;
		internal virtual Vector2 halfSize => Vector2.zero;
		// A circle's radius; -1 for a box.
		internal virtual float circleRadius => -1;
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body)
						return body;
				return null;
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 halfSize => size * 0.5f;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override float circleRadius => radius;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;
		public float gravityScale = 1;
		public void AddForce(Vector2 force) => velocity += force * (Time.fixedDeltaTime / mass);
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
		// The project's layer names (Unity's Tags and Layers settings); the host sets them.
		public static void Define(string name, int layer) => layers[name] = layer;
		public static int NameToLayer(string name) => layers.TryGetValue(name, out int l) ? l : -1;
		public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
		{
			if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
			else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
		}

		static IEnumerable<Collider2D> Colliders() =>
			Engine.LiveObjects().Where(g => g.activeInHierarchy && !g.pendingDestroy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled && !c.destroyed);

		/// <summary>
		/// Moves bodies by gravity and velocity alone, and nothing stops them at colliders, unlike
		/// Unity's solver.
		/// </summary>
		internal static void Step(float dt)
		{
			foreach (Rigidbody2D body in Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
			{
				body.velocity += gravity * (body.gravityScale * dt);
				body.transform.position += (Vector3)(body.velocity * dt);
			}
		}

		/// <summary>
		/// Boxes and circles ignore rotation and scale, unlike Unity's colliders.
		/// </summary>
		static bool Overlap(Collider2D a, Collider2D b)
		{
			if (a.circleRadius >= 0 && b.circleRadius >= 0)
				return (a.center - b.center).magnitude < a.circleRadius + b.circleRadius;
			if (a.circleRadius >= 0)
				return Overlap(b, a);
			if (b.circleRadius >= 0)
			{
				Vector2 d = b.center - a.center;
				float nx = Mathf.Clamp(d.x, -a.halfSize.x, a.halfSize.x), ny = Mathf.Clamp(d.y, -a.halfSize.y, a.halfSize.y);
				return (d - new Vector2(nx, ny)).magnitude < b.circleRadius;
			}
			return Math.Abs(a.center.x - b.center.x) < a.halfSize.x + b.halfSize.x && Math.Abs(a.center.y - b.center.y) < a.halfSize.y + b.halfSize.y;
		}

		// Once a frame: Enter for new overlapping pairs, Stay while they overlap, Exit when they part.
		internal static void Triggers()
		{
			List<Collider2D> all = Colliders().ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider2D a = all[i], b = all[j];
					// No Rigidbody2D is needed for trigger messages here, unlike Unity, which
					// needs one on either object.
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && !ignored.Contains((a.gameObject.layer, b.gameObject.layer)) && Overlap(a, b))
						now.Add((a, b));
				}
			foreach (var pair in now)
				Send(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			foreach (var pair in touching.Where(p => !now.Contains(p)))
				Send(pair, "OnTriggerExit2D");
			touching = now;
		}

		static void Send((Collider2D a, Collider2D b) pair, string message)
		{
			Deliver(pair.a, pair.b, message);
			Deliver(pair.b, pair.a, message);
		}

		static void Deliver(Collider2D self, Collider2D other, string message)
		{
			if (self.destroyed || self.gameObject.destroyed)
				return;
			self.gameObject.SendMessage(message, other);
			GameObject body = self.attachedRigidbody?.gameObject;
			if (body != null && body != self.gameObject)
				body.SendMessage(message, other);
		}

		static bool Contains(Collider2D c, Vector2 p) => c.circleRadius >= 0
			? (p - c.center).magnitude <= c.circleRadius
			: Math.Abs(p.x - c.center.x) <= c.halfSize.x && Math.Abs(p.y - c.center.y) <= c.halfSize.y;

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector2 dir = ((Vector3)direction).normalized;
			var hits = new List<(float, Collider2D)>();
			// Samples points one unit apart along the ray, so thin colliders between samples are
			// missed, unlike Unity's exact cast.
			foreach (Collider2D c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
				for (float t = 0; t <= distance; t += 1)
					if (Contains(c, origin + dir * t))
					{
						hits.Add((t, c));
						break;
					}
			return hits.OrderBy(h => h.Item1).Select(h => new RaycastHit2D { collider = h.Item2 }).ToArray();
		}
	}
}
