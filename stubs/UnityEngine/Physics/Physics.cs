// Stand-in for the Unity engine: Physics, plain. The step moves the bodies by their velocities and sends
// OnTriggerEnter/Stay/Exit and OnCollisionEnter/Stay/Exit from the overlaps of the colliders' boxes; the
// queries (Raycast, RaycastAll, SphereCastAll, OverlapSphere) test rays and spheres against those boxes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		// One overlap the step keeps track of: a trigger pair or a collision pair (a has the lower id).
		sealed class Pair
		{
			public Collider a;
			public Collider b;
			public bool trigger;
		}

		// A collider taking part in one step, with its box and its body.
		sealed class Entry
		{
			public Collider collider;
			public Rigidbody body;
			public Shape shape;
		}

		static readonly List<Collider> colliders = new List<Collider>();
		static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static Dictionary<long, Pair> pairs = new Dictionary<long, Pair>();
		static readonly Dictionary<(Type, string), bool> handlers = new Dictionary<(Type, string), bool>();

		// Registry -------------------------------------------------------------------------------------

		internal static void Register(Collider c)
		{
			colliders.Add(c);
		}

		internal static void Unregister(Collider c)
		{
			colliders.Remove(c);
		}

		internal static void Register(Rigidbody b)
		{
			bodies.Add(b);
		}

		internal static void Unregister(Rigidbody b)
		{
			bodies.Remove(b);
		}

		internal static void Reset()
		{
			colliders.Clear();
			bodies.Clear();
			pairs.Clear();
		}

		// The step -------------------------------------------------------------------------------------

		// Around a frame's steps: interpolated bodies back to their physics poses, then shown between them.
		internal static void BeginSteps()
		{
			foreach (Rigidbody body in bodies.ToArray())
				if (body.Live)
					body.BeginSteps();
		}

		internal static void EndSteps(float t)
		{
			foreach (Rigidbody body in bodies.ToArray())
				if (body.Live)
					body.EndSteps(t);
		}

		public static void Simulate(float step)
		{
			foreach (Rigidbody body in bodies.ToArray())
				if (body.Live)
					body.Step(step);
			UpdateContacts();
		}

		static void UpdateContacts()
		{
			List<Entry> entries = new List<Entry>();
			foreach (Collider c in colliders)
			{
				if (!c.Live || c is WheelCollider)
					continue;
				Rigidbody body = c.attachedRigidbody;
				if (body != null && !body.detectCollisions)
					continue;
				entries.Add(new Entry { collider = c, body = body, shape = c.GetShape() });
			}
			entries.Sort((p, q) =>
			{
				int byX = p.shape.min.x.CompareTo(q.shape.min.x);
				return byX != 0 ? byX : p.collider.GetInstanceID().CompareTo(q.collider.GetInstanceID());
			});

			// Sweep along x; only pairs with at least one body can send messages, so two colliders
			// without a body are never compared.
			Dictionary<long, Pair> current = new Dictionary<long, Pair>();
			List<Pair> found = new List<Pair>();
			List<Entry> openStatic = new List<Entry>();
			List<Entry> openDynamic = new List<Entry>();
			foreach (Entry e in entries)
			{
				float x = e.shape.min.x;
				openDynamic.RemoveAll(o => o.shape.max.x < x);
				if (e.body != null)
				{
					openStatic.RemoveAll(o => o.shape.max.x < x);
					foreach (Entry o in openStatic)
						Consider(e, o, current, found);
				}
				foreach (Entry o in openDynamic)
					Consider(e, o, current, found);
				if (e.body != null)
					openDynamic.Add(e);
				else
					openStatic.Add(e);
			}

			List<Pair> exits = new List<Pair>();
			foreach (KeyValuePair<long, Pair> old in pairs)
			{
				if (current.ContainsKey(old.Key))
					continue;
				Pair p = old.Value;
				if (Kind(p.a, p.b) == (p.trigger ? 1 : 2))
					exits.Add(p);
			}
			Dictionary<long, Pair> previous = pairs;
			pairs = current;

			foreach (Pair p in exits)
				Send(p, "Exit");
			foreach (Pair p in found)
				Send(p, previous.TryGetValue(Key(p.a, p.b), out Pair before) && before.trigger == p.trigger ? "Stay" : "Enter");
		}

		static void Consider(Entry e, Entry o, Dictionary<long, Pair> current, List<Pair> found)
		{
			if (!e.shape.Overlaps(o.shape))
				return;
			int kind = Kind(e.collider, e.body, o.collider, o.body);
			if (kind == 0)
				return;
			Collider a = e.collider, b = o.collider;
			if (b.GetInstanceID() < a.GetInstanceID())
			{
				a = o.collider;
				b = e.collider;
			}
			long key = Key(a, b);
			if (current.ContainsKey(key))
				return;
			Pair pair = new Pair { a = a, b = b, trigger = kind == 1 };
			current[key] = pair;
			found.Add(pair);
		}

		static long Key(Collider a, Collider b)
		{
			return ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
		}

		// 1 = a trigger pair, 2 = a collision pair, 0 = no messages for these two (now).
		static int Kind(Collider a, Collider b)
		{
			if (!a.Live || !b.Live || a is WheelCollider || b is WheelCollider)
				return 0;
			Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			if (ra != null && !ra.detectCollisions || rb != null && !rb.detectCollisions)
				return 0;
			return Kind(a, ra, b, rb);
		}

		static int Kind(Collider a, Rigidbody ra, Collider b, Rigidbody rb)
		{
			if (ra != null && (object)ra == rb)
				return 0;
			if (a.isTrigger || b.isTrigger)
				return ra != null || rb != null ? 1 : 0;
			bool moving = ra != null && !ra.isKinematic || rb != null && !rb.isKinematic;
			return moving ? 2 : 0;
		}

		static void Send(Pair p, string phase)
		{
			if (p.a.destroyed || p.b.destroyed)
				return;
			if (p.trigger)
			{
				Notify(p.a, "OnTrigger" + phase, p.b);
				Notify(p.b, "OnTrigger" + phase, p.a);
				return;
			}
			Notify(p.a, "OnCollision" + phase, new Collision(p.b));
			Notify(p.b, "OnCollision" + phase, new Collision(p.a));
		}

		// The message goes to the collider's object and, when the collider sits on a child, to its
		// Rigidbody's object too.
		static void Notify(Collider self, string message, object argument)
		{
			if (self.destroyed || self.owner == null)
				return;
			GameObject go = self.gameObject;
			Notify(go, message, argument);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != go)
				Notify(body.gameObject, message, argument);
		}

		static void Notify(GameObject go, string message, object argument)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && Handles(c.GetType(), message))
					Engine.Notify(c, message, argument);
		}

		// Whether the script type has a method of that name (most pairs reach no handler at all).
		static bool Handles(Type type, string message)
		{
			if (handlers.TryGetValue((type, message), out bool found))
				return found;
			for (Type t = type; t != null && !found; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == message)
					{
						found = true;
						break;
					}
			handlers[(type, message)] = found;
			return found;
		}

		// Queries --------------------------------------------------------------------------------------

		static bool Accepts(Collider c, int layerMask)
		{
			return (layerMask & (1 << c.gameObject.layer)) != 0 && c.Live;
		}

		// Every collider box the ray (or, with a radius, the swept sphere) meets within maxDistance.
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (direction.sqrMagnitude < 1e-12f || maxDistance < 0f)
				return hits;
			direction = direction.normalized;
			for (int i = 0; i < colliders.Count; i++)
			{
				Collider c = colliders[i];
				if (!Accepts(c, layerMask) || Misses(c, origin, direction, radius, maxDistance))
					continue;
				if (!c.GetShape().Intersect(origin, direction, radius, out float distance, out Vector3 normal, out bool inside))
					continue;
				if (inside)
				{
					// A ray starting inside a collider does not hit it; a sphere that starts overlapping
					// one hits it at distance 0, with a zero point and the normal against the sweep.
					if (radius > 0f)
						hits.Add(new RaycastHit(c, Vector3.zero, -direction, 0f));
					continue;
				}
				if (distance > maxDistance)
					continue;
				hits.Add(new RaycastHit(c, origin + direction * distance - normal * radius, normal, distance));
			}
			return hits;
		}

		// Whether the ray surely misses the collider: its box lies within a sphere around the transform's
		// position (the box's centre offset plus its half diagonal), and the ray passes that sphere by.
		static bool Misses(Collider c, Vector3 origin, Vector3 direction, float radius, float maxDistance)
		{
			Transform t = c.transform;
			c.LocalBox(t.lossyScale, out Vector3 center, out Vector3 half);
			float r = center.magnitude + half.magnitude + radius;
			Vector3 v = t.position - origin;
			float along = Vector3.Dot(v, direction);
			if (along < -r || along - r > maxDistance)
				return true;
			return v.sqrMagnitude - along * along > r * r;
		}

		static bool Nearest(List<RaycastHit> hits, out RaycastHit hitInfo)
		{
			hitInfo = default(RaycastHit);
			if (hits.Count == 0)
				return false;
			hitInfo = hits[0];
			foreach (RaycastHit h in hits)
				if (h.distance < hitInfo.distance)
					hitInfo = h;
			return true;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Nearest(Cast(origin, direction, 0f, maxDistance, layerMask), out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		// Every hit along the ray, in no particular order (as in Unity).
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, 0f, maxDistance, layerMask).ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
		}

		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, Mathf.Max(0f, radius), maxDistance, layerMask).ToArray();
		}

		// The colliders whose boxes the sphere touches (Unity also tests the bounding volumes here).
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> result = new List<Collider>();
			float rr = radius * radius;
			for (int i = 0; i < colliders.Count; i++)
			{
				Collider c = colliders[i];
				if (!Accepts(c, layerMask))
					continue;
				Shape s = c.GetShape();
				Vector3 closest = Vector3.Min(Vector3.Max(position, s.min), s.max);
				if ((closest - position).sqrMagnitude <= rr)
					result.Add(c);
			}
			return result.ToArray();
		}
	}
}
