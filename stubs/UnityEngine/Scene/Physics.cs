// Stand-in for UnityEngine's physics: Rigidbody (a state holder whose forces change its velocity plainly; nothing
// integrates it), the colliders, PhysicMaterial, RaycastHit and Physics.Raycast, which casts against the enabled
// box, sphere and mesh colliders of active objects (capsules are not hit).
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool useGravity { get; set; } = true;
		public float maxAngularVelocity { get; set; } = 7f;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		// A continuous force over one physics step.
		public void AddForce(Vector3 force)
		{
			velocity += force * (Time.fixedDeltaTime / mass);
		}

		// A torque over one physics step, against a unit inertia for each unit of mass.
		public void AddTorque(Vector3 torque)
		{
			Vector3 w = angularVelocity + torque * (Time.fixedDeltaTime / mass);
			angularVelocity = w.magnitude > maxAngularVelocity ? w.normalized * maxAngularVelocity : w;
		}
	}

	public class PhysicMaterial : Object { }

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public PhysicMaterial sharedMaterial { get; set; }

		// The nearest hit of the ray (direction of length 1) within maxDistance.
		internal virtual bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			return false;
		}

		internal bool Hit(Ray ray, float distance, Vector3 normal, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit { point = ray.origin + ray.direction * distance, normal = normal.normalized, distance = distance, collider = this };
			return distance >= 0f && distance <= maxDistance;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

		internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			// In the box's own space a unit of the local direction is one unit of world distance.
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - transform.InverseTransformPoint(ray.origin);
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float half = Mathf.Abs(size[i]) * 0.5f;
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < -half || o[i] > half)
					{
						return false;
					}
					continue;
				}
				float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				if (t1 > enter)
				{
					enter = t1;
					axis = i;
				}
				exit = Mathf.Min(exit, t2);
			}
			// A ray starting inside the box does not hit it, as in Unity.
			if (enter > exit || enter < 0f || axis < 0)
			{
				return false;
			}
			Vector3 n = Vector3.zero;
			n[axis] = d[axis] > 0f ? -1f : 1f;
			return Hit(ray, enter, transform.TransformDirection(n), maxDistance, out hit);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Vector3 scale = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
			Vector3 c = transform.TransformPoint(center);
			Vector3 m = ray.origin - c;
			float b = Vector3.Dot(m, ray.direction);
			float q = Vector3.Dot(m, m) - r * r;
			float disc = b * b - q;
			if (q < 0f || b > 0f || disc < 0f)
			{
				return false;
			}
			float t = -b - Mathf.Sqrt(disc);
			return Hit(ray, t, ray.origin + ray.direction * t - c, maxDistance, out hit);
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }

		// Front faces only (Unity's clockwise winding), as Unity's raycasts do.
		internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			if (sharedMesh == null)
			{
				return false;
			}
			Vector3[] v = sharedMesh.vertices;
			int[] tris = sharedMesh.triangles;
			for (int i = 0; i < v.Length; i++)
			{
				v[i] = transform.TransformPoint(v[i]);
			}
			bool found = false;
			float best = maxDistance;
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				Vector3 a = v[tris[i]], e1 = v[tris[i + 1]] - a, e2 = v[tris[i + 2]] - a;
				Vector3 n = Vector3.Cross(e1, e2);
				if (Vector3.Dot(n, ray.direction) >= 0f)
				{
					continue;
				}
				Vector3 p = Vector3.Cross(ray.direction, e2);
				float det = Vector3.Dot(e1, p);
				Vector3 s = ray.origin - a;
				float u = Vector3.Dot(s, p) / det;
				Vector3 qv = Vector3.Cross(s, e1);
				float w = Vector3.Dot(ray.direction, qv) / det;
				float t = Vector3.Dot(e2, qv) / det;
				if (u < 0f || w < 0f || u + w > 1f || t < 0f || t > best)
				{
					continue;
				}
				best = t;
				found = Hit(ray, t, n, maxDistance, out hit);
			}
			return found;
		}
	}

	public static class Physics
	{
		// Every layer but "Ignore Raycast" (2).
		const int DefaultRaycastLayers = ~(1 << 2);

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		// The nearest hit among the enabled colliders of active objects on the layers of layerMask.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			if (direction.sqrMagnitude == 0f)
			{
				return false;
			}
			Ray ray = new Ray(origin, direction);
			bool found = false;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				RaycastHit hit;
				if (collider.enabled && collider.gameObject.activeInHierarchy && ((1 << collider.gameObject.layer) & layerMask) != 0
					&& collider.Cast(ray, maxDistance, out hit) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}
	}
}
