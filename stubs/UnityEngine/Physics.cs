// Stand-in for the Unity engine's physics (UnityEngine): box and sphere colliders, Rigidbody, ray and sphere queries, trigger detection, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct RaycastHit {
		internal Collider _collider;
		internal Vector3 _point;
		internal float _distance;

		public Collider collider {
			get { return _collider; }
		}

		public Vector3 point {
			get { return _point; }
		}
	}

	public abstract class Collider : Component {
		[SerializeField]
		bool _enabled = true;
		[SerializeField]
		bool _isTrigger;

		public bool enabled {
			get { return _enabled; }
			set { _enabled = value; }
		}

		public bool isTrigger {
			get { return _isTrigger; }
			set { _isTrigger = value; }
		}

		// The world-space axis-aligned box around the collider.
		internal abstract void WorldBounds(out Vector3 min, out Vector3 max);

		internal abstract bool Overlaps(Collider other);

		internal abstract bool Raycast(Ray ray, out float distance);

		public Vector3 ClosestPointOnBounds(Vector3 position) {
			WorldBounds(out Vector3 min, out Vector3 max);
			return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
		}

		internal Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t._parent) {
					Rigidbody body = t._gameObject.GetComponent<Rigidbody>();
					if (body != null) {
						return body;
					}
				}
				return null;
			}
		}
	}

	public sealed class BoxCollider : Collider {
		[SerializeField]
		Vector3 _center;
		[SerializeField]
		Vector3 _size = Vector3.one;

		public Vector3 size {
			get { return _size; }
			set { _size = value; }
		}

		internal override void WorldBounds(out Vector3 min, out Vector3 max) {
			Transform t = transform;
			Vector3 c = t.TransformPoint(_center);
			Vector3 half = Vector3.Scale(_size, t.lossyScale) * 0.5f;
			Quaternion q = t.rotation;
			Vector3 ax = q * new Vector3(half.x, 0f, 0f), ay = q * new Vector3(0f, half.y, 0f), az = q * new Vector3(0f, 0f, half.z);
			var e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			min = c - e;
			max = c + e;
		}

		internal override bool Overlaps(Collider other) {
			if (other is SphereCollider s) {
				return s.Overlaps(this);
			}
			// Two boxes are compared only by their world axis-aligned bounds, so a rotated box
			// overlaps over a larger space than in Unity, which tests the oriented box itself.
			WorldBounds(out Vector3 amin, out Vector3 amax);
			other.WorldBounds(out Vector3 bmin, out Vector3 bmax);
			return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
		}

		internal override bool Raycast(Ray ray, out float distance) {
			WorldBounds(out Vector3 min, out Vector3 max);
			// tmin starts at 0, so a ray whose origin lies inside the bounds counts as a hit at
			// distance 0, whereas Unity's raycasts report no hit on a collider the ray starts
			// inside.
			float tmin = 0f, tmax = float.PositiveInfinity;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z };
			float[] hi = { max.x, max.y, max.z };
			distance = 0f;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-8f) {
					if (o[i] < lo[i] || o[i] > hi[i]) {
						return false;
					}
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
				if (tmin > tmax) {
					return false;
				}
			}
			distance = tmin;
			return true;
		}
	}

	public sealed class SphereCollider : Collider {
		[SerializeField]
		Vector3 _center;
		[SerializeField]
		float _radius = 0.5f;

		public float radius {
			get { return _radius; }
			set { _radius = value; }
		}

		Vector3 WorldCenter {
			get { return transform.TransformPoint(_center); }
		}

		float WorldRadius {
			get {
				Vector3 s = transform.lossyScale;
				return _radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override void WorldBounds(out Vector3 min, out Vector3 max) {
			float r = WorldRadius;
			Vector3 c = WorldCenter;
			min = c - Vector3.one * r;
			max = c + Vector3.one * r;
		}

		internal bool Touches(Vector3 point, float radius) {
			float r = WorldRadius + radius;
			return (WorldCenter - point).sqrMagnitude <= r * r;
		}

		internal override bool Overlaps(Collider other) {
			if (other is SphereCollider s) {
				return s.Touches(WorldCenter, WorldRadius);
			}
			Vector3 c = WorldCenter;
			float r = WorldRadius;
			return (other.ClosestPointOnBounds(c) - c).sqrMagnitude <= r * r;
		}

		internal override bool Raycast(Ray ray, out float distance) {
			Vector3 c = WorldCenter;
			float r = WorldRadius;
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction);
			float disc = b * b - (oc.sqrMagnitude - r * r);
			distance = 0f;
			if (disc < 0f) {
				return false;
			}
			float root = (float)Math.Sqrt(disc);
			float t = -b - root;
			if (t < 0f) {
				t = -b + root;
			}
			if (t < 0f) {
				return false;
			}
			// A ray that starts inside the sphere is reported as a hit at distance 0, where Unity
			// reports no hit for a collider the ray starts inside.
			distance = Math.Max(0f, -b - root);
			return true;
		}
	}

	public sealed class Rigidbody : Component {
		public Vector3 position {
			get { return transform.position; }
		}

		/// <summary>
		/// Moves the transform at once, whereas Unity's MovePosition moves the body during the next
		/// physics update.
		/// </summary>
		public void MovePosition(Vector3 position) {
			transform.position = position;
		}
	}

	public static class Physics {
		static readonly HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Active() {
			return Engine.FindObjects(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToList();
		}

		public static RaycastHit[] RaycastAll(Ray ray) {
			var hits = new List<RaycastHit>();
			foreach (Collider c in Active()) {
				if (c.Raycast(ray, out float distance)) {
					hits.Add(new RaycastHit { _collider = c, _distance = distance, _point = ray.origin + ray.direction * distance });
				}
			}
			// Hits come back sorted by distance, whereas Unity's RaycastAll returns them in no
			// guaranteed order.
			return hits.OrderBy(h => h._distance).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			return Active().Where(c => {
				if (c is SphereCollider s) {
					return s.Touches(position, radius);
				}
				return (c.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius;
			}).ToArray();
		}

		// A pair that starts to overlap, where at least one side has a Rigidbody, gets OnTriggerEnter on both sides once.
		internal static void DetectTriggers() {
			List<Collider> all = Active();
			var bodies = all.Where(c => c.attachedRigidbody != null).ToList();
			var now = new HashSet<(Collider, Collider)>();
			var entered = new List<(Collider, Collider)>();
			foreach (Collider a in bodies) {
				foreach (Collider b in all) {
					if (a == b || a.gameObject == b.gameObject) {
						continue;
					}
					var key = a._serial < b._serial ? (a, b) : (b, a);
					// Any overlap counts, whatever isTrigger says. Unity sends OnTriggerEnter only
					// when one collider of the pair is a trigger, and sends collision messages
					// otherwise.
					if (now.Contains(key) || !a.Overlaps(b)) {
						continue;
					}
					now.Add(key);
					if (!_touching.Contains(key)) {
						entered.Add(key);
					}
				}
			}
			_touching.Clear();
			_touching.UnionWith(now);
			foreach (var (a, b) in entered) {
				SendTrigger(a, b);
				SendTrigger(b, a);
			}
		}

		static void SendTrigger(Collider self, Collider other) {
			if (self == null || other == null) {
				return;
			}
			var targets = new List<GameObject> { self.gameObject };
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) {
				targets.Add(body.gameObject);
			}
			foreach (GameObject g in targets) {
				foreach (Component c in g._components.ToArray()) {
					if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed && g.IsLive) {
						Engine.Send(mb, "OnTriggerEnter", other, true);
					}
				}
			}
		}

		internal static void ForgetDestroyed() {
			_touching.RemoveWhere(p => p.Item1 == null || p.Item2 == null);
		}
	}
}
