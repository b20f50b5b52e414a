// Stand-in for the engine's physics: sphere and box colliders, Raycast, SphereCast and OverlapSphere
// by layer mask, and OnTriggerEnter when two colliders begin to overlap. No forces, no rigid bodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		/// <summary>
		/// Colliders start as triggers in this stub, while Unity's colliders start with isTrigger
		/// false.
		/// </summary>
		public bool isTrigger = true;
		public Vector3 center = Vector3.zero;
		internal Vector3 worldCenter => transform.TransformPoint(center);
		internal abstract Vector3 ClosestPoint(Vector3 p);
		// Distance along the ray at which a sphere of the given radius first touches this collider.
		internal abstract float Cast(Vector3 origin, Vector3 dir, float radius, out Vector3 normal);
		internal abstract float reach { get; }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override float reach => radius;

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 d = p - worldCenter;
			return d.magnitude <= radius ? p : worldCenter + d.normalized * radius;
		}

		internal override float Cast(Vector3 o, Vector3 dir, float r, out Vector3 normal)
		{
			Vector3 m = o - worldCenter;
			float rr = radius + r, b = Vector3.Dot(m, dir), c = m.sqrMagnitude - rr * rr;
			float disc = b * b - c;
			float t = (c > 0f && disc >= 0f) ? -b - (float)Math.Sqrt(disc) : -1f;
			normal = (o + dir * t - worldCenter).normalized;
			return t;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override float reach => size.magnitude / 2f;

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p) - center;
			l = new Vector3(Mathf.Clamp(l.x, -size.x / 2, size.x / 2), Mathf.Clamp(l.y, -size.y / 2, size.y / 2), Mathf.Clamp(l.z, -size.z / 2, size.z / 2));
			return transform.TransformPoint(l + center);
		}

		internal override float Cast(Vector3 o, Vector3 dir, float r, out Vector3 normal)
		{
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 lo = transform.InverseTransformPoint(o) - center, ld = inv * dir;
			float[] po = { lo.x, lo.y, lo.z }, pd = { ld.x, ld.y, ld.z }, h = { size.x / 2 + r, size.y / 2 + r, size.z / 2 + r };
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(pd[i]) < 1e-8f) { if (Math.Abs(po[i]) > h[i]) { normal = Vector3.zero; return -1f; } continue; }
				float t1 = (-h[i] - po[i]) / pd[i], t2 = (h[i] - po[i]) / pd[i];
				if (Math.Min(t1, t2) > tmin) { tmin = Math.Min(t1, t2); axis = i; }
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			Vector3 n = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
			normal = transform.rotation * (pd[axis] > 0 ? -n : n);
			return tmin <= tmax && tmin > 0f ? tmin : -1f;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders(int layerMask) =>
			Engine.Live().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
				.SelectMany(g => g.components.OfType<Collider>()).ToList();

		/// <summary>
		/// The default mask of -1 includes the Ignore Raycast layer in this stub, while Unity's
		/// default raycast mask leaves that layer out.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1) =>
			SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			Vector3 dir = direction.normalized;
			foreach (Collider c in Colliders(layerMask))
			{
				float t = c.Cast(origin, dir, radius, out Vector3 normal);
				if (t >= 0f && t <= maxDistance && t < hitInfo.distance)
				{
					Vector3 centre = origin + dir * t;
					hitInfo = new RaycastHit { distance = t, normal = normal, collider = c, point = c.ClosestPoint(centre) };
				}
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
			Colliders(layerMask).Where(c => Vector3.Distance(c.ClosestPoint(position), position) <= radius).ToArray();

		static bool Overlap(Collider a, Collider b)
		{
			if (b is SphereCollider) (a, b) = (b, a);
			float r = a is SphereCollider s ? s.radius : a.reach;
			// When neither collider is a sphere, this stub treats the first box as a sphere of
			// half its diagonal, which is looser than Unity's exact box test.
			return Vector3.Distance(b.ClosestPoint(a.worldCenter), a.worldCenter) <= r;
		}

		static bool Listens(Collider c) =>
			c.gameObject.components.OfType<MonoBehaviour>().Any(b => Engine.Method(b.GetType(), "OnTriggerEnter", 1) != null);

		/// <summary>Sends OnTriggerEnter to both sides of each pair that has begun to overlap.</summary>
		internal static void Step()
		{
			List<Collider> all = Colliders(-1);
			List<Collider> listeners = all.Where(Listens).ToList();
			var now = new HashSet<(Collider, Collider)>();
			foreach (Collider a in listeners)
				foreach (Collider b in all)
				{
					// This stub needs no Rigidbody for a trigger, skips pairs under the same root,
					// and sends only OnTriggerEnter, while Unity also sends OnTriggerStay and
					// OnTriggerExit.
					if (a == b || a.transform.root == b.transform.root || !(a.isTrigger || b.isTrigger)) continue;
					var pair = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
					if (now.Contains(pair) || !Overlap(a, b)) continue;
					now.Add(pair);
					if (touching.Contains(pair)) continue;
					if (a) a.gameObject.SendMessage("OnTriggerEnter", b);
					if (b && b.gameObject.activeInHierarchy) b.gameObject.SendMessage("OnTriggerEnter", a);
				}
			touching.Clear();
			touching.UnionWith(now);
		}
	}
}
