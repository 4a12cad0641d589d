// Stand-in for the Unity engine's GameObject (UnityEngine), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> _components = new List<Component>();
		internal readonly Transform _transform;
		internal bool _activeSelf = true;
		internal bool _asset;
		internal bool _dontDestroy;
		internal long _serial;
		string _tag = "Untagged";

		public GameObject(string name) {
			this.name = name;
			_transform = new Transform();
			AttachRaw(_transform);
			Engine.Register(this);
		}

		public Transform transform {
			get { return _transform; }
		}

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		public string tag {
			get { return _tag; }
			// Any string is accepted as a tag here, while Unity rejects a tag that is not defined
			// in its tag manager.
			set { _tag = value ?? "Untagged"; }
		}

		public bool activeSelf {
			get { return _activeSelf; }
		}

		public bool activeInHierarchy {
			get {
				for (Transform t = _transform; t != null; t = t._parent) {
					if (!t._gameObject._activeSelf) {
						return false;
					}
				}
				return true;
			}
		}

		// In the scene (not an asset), not destroyed and active in hierarchy: the objects the lifecycle runs for.
		internal bool IsLive {
			get { return !_destroyed && InScene && activeInHierarchy; }
		}

		internal bool InScene {
			get { return !_transform.root._gameObject._asset; }
		}

		/// <summary>
		/// This is a plain string comparison here, while Unity reports an error when the tag is not
		/// defined in its tag manager.
		/// </summary>
		public bool CompareTag(string tag) {
			return _tag == tag;
		}

		public void SetActive(bool value) {
			if (value == _activeSelf) {
				return;
			}
			bool before = IsLive;
			_activeSelf = value;
			Engine.LiveChanged(this, before);
		}

		/// <summary>
		/// An undefined tag just gives an empty array here, while Unity throws a UnityException for
		/// it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.SceneObjects().Where(g => g.activeInHierarchy && g._tag == tag).ToArray();
		}

		internal void AttachRaw(Component c) {
			c._gameObject = this;
			c._serial = Engine.NextSerial();
			_components.Add(c);
		}

		internal Component AddComponentRaw(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			AttachRaw(c);
			return c;
		}

		public Component AddComponent(Type type) {
			Component c = AddComponentRaw(type);
			Engine.ActivateComponents(new List<Component> { c });
			return c;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type) {
			foreach (Component c in _components) {
				if (type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component {
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component {
			return _components.OfType<T>().ToArray();
		}

		internal IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) {
				yield break;
			}
			foreach (Component c in _components.ToArray()) {
				if (type.IsInstanceOfType(c)) {
					yield return c;
				}
			}
			foreach (Transform child in _transform._children.ToArray()) {
				foreach (Component c in child._gameObject.ComponentsInChildren(type, includeInactive)) {
					yield return c;
				}
			}
		}

		public T GetComponentInChildren<T>() where T : Component {
			return (T)ComponentsInChildren(typeof(T), false).FirstOrDefault();
		}

		// The whole hierarchy below and including this object, parents first.
		internal IEnumerable<GameObject> Tree() {
			yield return this;
			foreach (Transform child in _transform._children.ToArray()) {
				foreach (GameObject g in child._gameObject.Tree()) {
					yield return g;
				}
			}
		}
	}
}
