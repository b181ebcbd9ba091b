// Stand-in for Unity's physics, plain: colliders as world-space shapes (spheres and capsules exact, boxes as oriented boxes, a mesh by its triangles
// for rays and its bounds otherwise), raycasts against them, and trigger/collision messages from the overlaps found at each fixed step.
// No rigidbodies and no layer matrix: every enabled collider of an active object takes part; colliders of one GameObject skip each other.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// A shape in world space: a core (the segment a-b, or the box around a with axes u and half sizes h) grown by the radius r.
	internal struct Shape
	{
		public bool box;
		public Vector3 a, b;
		public float r;
		public Vector3[] u;
		public float[] h;

		public Vector3 Closest(Vector3 p)
		{
			if (!box) return OnSegment(a, b, p);
			Vector3 d = p - a, q = a;
			for (int i = 0; i < 3; i++) q += u[i] * Mathf.Clamp(Vector3.Dot(d, u[i]), -h[i], h[i]);
			return q;
		}

		public Bounds Aabb()
		{
			Bounds result = new Bounds(a, Vector3.zero);
			if (box)
			{
				Vector3 e = Vector3.zero;
				for (int i = 0; i < 3; i++) e += new Vector3(Math.Abs(u[i].x), Math.Abs(u[i].y), Math.Abs(u[i].z)) * h[i];
				result.extents = e;
				return result;
			}
			result.Encapsulate(b);
			result.extents += Vector3.one * r;
			return result;
		}

		// Distance along the ray (direction of length 1) to where it enters the shape; false when it misses or starts inside.
		public bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			t = float.PositiveInfinity;
			normal = Vector3.zero;
			if ((Closest(o) - o).sqrMagnitude <= r * r) return false;
			if (box)
			{
				float tMax = float.PositiveInfinity;
				t = float.NegativeInfinity;
				for (int i = 0; i < 3; i++)
				{
					float e = Vector3.Dot(u[i], a - o), f = Vector3.Dot(u[i], d);
					if (Math.Abs(f) < 1e-9f)
					{
						if (Math.Abs(e) > h[i]) return false;
						continue;
					}
					float t1 = (e - h[i]) / f, t2 = (e + h[i]) / f;
					if (t1 > t2) (t1, t2) = (t2, t1);
					if (t1 > t)
					{
						t = t1;
						normal = f > 0f ? -u[i] : u[i];
					}
					tMax = Math.Min(tMax, t2);
				}
				return t <= tMax && t >= 0f;
			}
			Sphere(o, d, a, ref t);
			Sphere(o, d, b, ref t);
			Vector3 ba = b - a, oa = o - a;
			float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
			float qa = baba - bard * bard, qb = baba * Vector3.Dot(d, oa) - baoa * bard, qc = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba, disc = qb * qb - qa * qc;
			if (qa > 1e-9f && disc >= 0f)
			{
				float tc = (-qb - (float)Math.Sqrt(disc)) / qa, y = baoa + tc * bard;
				if (tc >= 0f && y > 0f && y < baba && tc < t) t = tc;
			}
			if (float.IsPositiveInfinity(t)) return false;
			Vector3 p = o + d * t;
			normal = (p - OnSegment(a, b, p)).normalized;
			return true;
		}

		void Sphere(Vector3 o, Vector3 d, Vector3 c, ref float t)
		{
			Vector3 oc = o - c;
			float pb = Vector3.Dot(oc, d), disc = pb * pb - Vector3.Dot(oc, oc) + r * r;
			if (disc < 0f) return;
			float ts = -pb - (float)Math.Sqrt(disc);
			if (ts >= 0f && ts < t) t = ts;
		}

		public static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float len = ab.sqrMagnitude;
			return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
		}

		// Closest points of the two cores by alternating projections; the shapes overlap when they are no farther apart than the radii.
		public static bool Overlap(Shape x, Shape y, out Vector3 point)
		{
			Vector3 p = x.Closest(y.box ? y.a : (y.a + y.b) * 0.5f), q = p;
			for (int i = 0; i < 32; i++)
			{
				q = y.Closest(p);
				Vector3 next = x.Closest(q);
				bool still = (next - p).sqrMagnitude < 1e-12f;
				p = next;
				if (still) break;
			}
			float reach = x.r + y.r + 1e-4f;
			Vector3 d = p - q;
			point = d.sqrMagnitude > 1e-12f ? q + d.normalized * y.r : q;
			return d.sqrMagnitude <= reach * reach;
		}

		public static Shape Box(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 s = t.lossyScale;
			Quaternion q = t.rotation;
			return new Shape
			{
				box = true,
				a = t.TransformPoint(center),
				u = new[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward },
				h = new[] { Math.Abs(size.x * s.x) * 0.5f, Math.Abs(size.y * s.y) * 0.5f, Math.Abs(size.z * s.z) * 0.5f }
			};
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;

		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal abstract Shape World();

		internal virtual bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			return World().Cast(o, d, out t, out normal);
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			if (!Cast(ray.origin, ray.direction, out float t, out Vector3 normal) || t > maxDistance) return false;
			hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = normal, distance = t, collider = this };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Shape World()
		{
			return Shape.Box(transform, center, size);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Shape World()
		{
			Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
			return new Shape { a = c, b = c, r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))) };
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override Shape World()
		{
			Vector3 s = transform.lossyScale;
			float sx = Math.Abs(s.x), sy = Math.Abs(s.y), sz = Math.Abs(s.z);
			float along = direction == 0 ? sx : direction == 1 ? sy : sz;
			float across = direction == 0 ? Math.Max(sy, sz) : direction == 1 ? Math.Max(sx, sz) : Math.Max(sx, sy);
			float r = radius * across, half = Math.Max(height * along * 0.5f - r, 0f);
			Vector3 axis = transform.rotation * (direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward);
			Vector3 c = transform.TransformPoint(center);
			return new Shape { a = c - axis * half, b = c + axis * half, r = r };
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override Shape World()
		{
			Bounds b = sharedMesh == null ? new Bounds() : sharedMesh.bounds;
			return Shape.Box(transform, b.center, b.size);
		}

		// Rays meet the mesh's triangles (both faces).
		internal override bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			t = float.PositiveInfinity;
			normal = Vector3.zero;
			if (sharedMesh == null) return false;
			Vector3[] v = sharedMesh.vertices;
			int[] tri = sharedMesh.triangles;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				Vector3 v0 = transform.TransformPoint(v[tri[i]]);
				Vector3 e1 = transform.TransformPoint(v[tri[i + 1]]) - v0, e2 = transform.TransformPoint(v[tri[i + 2]]) - v0;
				Vector3 pv = Vector3.Cross(d, e2), tv = o - v0, qv = Vector3.Cross(tv, e1);
				float det = Vector3.Dot(e1, pv);
				if (Math.Abs(det) < 1e-12f) continue;
				float bu = Vector3.Dot(tv, pv) / det, bv = Vector3.Dot(d, qv) / det, ti = Vector3.Dot(e2, qv) / det;
				// A ray hits here from either side of a triangle. Unity's raycasts skip a mesh
				// collider's back faces unless Physics.queriesHitBackfaces is set.
				if (bu < 0f || bv < 0f || bu + bv > 1f || ti < 0f || ti >= t) continue;
				t = ti;
				normal = Vector3.Cross(e1, e2).normalized;
				// A back face gives the face normal turned to point against the ray.
				if (Vector3.Dot(normal, d) > 0f) normal = -normal;
			}
			return !float.IsPositiveInfinity(t);
		}
	}

	public static class Physics
	{
		static Dictionary<long, Collider[]> contacts = new Dictionary<long, Collider[]>();

		static List<Collider> Live()
		{
			List<Collider> live = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled) live.Add(c);
			return live;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (RaycastHit hit in RaycastAll(ray, maxDistance))
				if (!found || hit.distance < hitInfo.distance)
				{
					hitInfo = hit;
					found = true;
				}
			return found;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
		{
			return RaycastAll(new Ray(origin, direction), maxDistance);
		}

		// Every hit, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Live())
				if (c.Raycast(ray, out RaycastHit hit, maxDistance)) hits.Add(hit);
			// The sorting belongs to this stub. Unity's RaycastAll returns its hits in no set
			// order.
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		// One step after FixedUpdate: finds the overlapping pairs and sends OnTriggerEnter/Stay/Exit (when either is a trigger) or
		// OnCollisionEnter to both objects. A pair that stops because a collider went away gets no exit message, as in Unity.
		internal static void Step()
		{
			List<Collider> live = Live();
			Shape[] shapes = new Shape[live.Count];
			Bounds[] bounds = new Bounds[live.Count];
			for (int i = 0; i < live.Count; i++)
			{
				shapes[i] = live[i].World();
				bounds[i] = shapes[i].Aabb();
			}
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			List<KeyValuePair<Collider[], Vector3>> entered = new List<KeyValuePair<Collider[], Vector3>>();
			// Every overlapping pair counts here, with no Rigidbody needed and nothing pushed
			// apart. Unity sends these messages only when at least one of the pair has a
			// Rigidbody, and it separates solid colliders.
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					if (live[i].gameObject == live[j].gameObject || !bounds[i].Intersects(bounds[j])) continue;
					if (!Shape.Overlap(shapes[i], shapes[j], out Vector3 point)) continue;
					int idI = live[i].GetInstanceID(), idJ = live[j].GetInstanceID();
					long key = idI < idJ ? ((long)idI << 32) | (uint)idJ : ((long)idJ << 32) | (uint)idI;
					Collider[] pair = { live[i], live[j] };
					now[key] = pair;
					if (!contacts.ContainsKey(key)) entered.Add(new KeyValuePair<Collider[], Vector3>(pair, point));
				}
			Dictionary<long, Collider[]> before = contacts;
			contacts = now;
			foreach (KeyValuePair<Collider[], Vector3> e in entered)
			{
				Collider x = e.Key[0], y = e.Key[1];
				if (x.isTrigger || y.isTrigger) Send(x, y, "OnTriggerEnter");
				else if (x && y)
				{
					ContactPoint[] at = { new ContactPoint { point = e.Value } };
					x.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = y, contacts = at }, SendMessageOptions.DontRequireReceiver);
					if (x && y) y.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = x, contacts = at }, SendMessageOptions.DontRequireReceiver);
				}
			}
			// OnCollisionStay and OnCollisionExit are never sent here. Unity sends both for solid
			// pairs, as it does Stay and Exit for triggers.
			foreach (KeyValuePair<long, Collider[]> p in now)
				if (before.ContainsKey(p.Key) && (p.Value[0].isTrigger || p.Value[1].isTrigger)) Send(p.Value[0], p.Value[1], "OnTriggerStay");
			foreach (KeyValuePair<long, Collider[]> p in before)
			{
				Collider x = p.Value[0], y = p.Value[1];
				if (!now.ContainsKey(p.Key) && (x.isTrigger || y.isTrigger) && Present(x) && Present(y)) Send(x, y, "OnTriggerExit");
			}
		}

		static bool Present(Collider c)
		{
			return c && c.enabled && c.gameObject.activeInHierarchy;
		}

		static void Send(Collider x, Collider y, string message)
		{
			if (x && y) x.gameObject.SendMessage(message, y, SendMessageOptions.DontRequireReceiver);
			if (x && y) y.gameObject.SendMessage(message, x, SendMessageOptions.DontRequireReceiver);
		}
	}
}
