// Stand-in for the Unity engine's Transform (UnityEngine): hierarchy, local and world position, rotation and scale, written for this project.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Keeps a parent and child tree of local position, rotation and scale, and derives world
	/// values by walking up the parents. Setting parent recomputes the local values so the world
	/// pose stays the same. A zero scale on any axis divides to 0 instead of to infinity.
	/// </summary>
	public class Transform : Component, IEnumerable {
		[SerializeField]
		Vector3 _localPosition;
		[SerializeField]
		Quaternion _localRotation = Quaternion.identity;
		[SerializeField]
		Vector3 _localScale = Vector3.one;
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		public Quaternion localRotation {
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localScale {
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 position {
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		/// <summary>
		/// Internal here, where the Unity property is public.
		/// </summary>
		internal Vector3 lossyScale {
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
		}

		public Vector3 up {
			get { return rotation * Vector3.up; }
		}

		/// <summary>
		/// Internal here, where Unity's root is public.
		/// </summary>
		internal Transform root {
			get {
				Transform t = this;
				while (t._parent != null) {
					t = t._parent;
				}
				return t;
			}
		}

		public Transform parent {
			get { return _parent; }
			set {
				if (value == _parent) {
					return;
				}
				bool before = _gameObject.IsLive;
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				SetParentRaw(value);
				position = pos;
				rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				Engine.LiveChanged(_gameObject, before);
			}
		}

		static float Div(float a, float b) {
			return b == 0f ? 0f : a / b;
		}

		internal void SetParentRaw(Transform value) {
			_parent?._children.Remove(this);
			_parent = value;
			value?._children.Add(this);
		}

		public IEnumerator GetEnumerator() {
			return _children.ToArray().GetEnumerator();
		}

		internal Vector3 TransformPoint(Vector3 p) {
			Vector3 local = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return _parent == null ? local : _parent.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 local = (_parent == null ? p : _parent.InverseTransformPoint(p)) - _localPosition;
			local = Quaternion.Inverse(_localRotation) * local;
			return new Vector3(Div(local.x, _localScale.x), Div(local.y, _localScale.y), Div(local.z, _localScale.z));
		}

		public void LookAt(Vector3 worldPosition) {
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude < 1e-10f) {
				return;
			}
			rotation = Quaternion.LookRotation(dir, worldUp);
		}

		public void Rotate(Vector3 eulerAngles) {
			_localRotation = _localRotation * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) {
			Rotate(new Vector3(xAngle, yAngle, zAngle));
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void Translate(Vector3 translation) {
			position = position + rotation * translation;
		}
	}
}
