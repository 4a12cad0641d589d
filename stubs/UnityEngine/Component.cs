// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (UnityEngine), with coroutine yield types, written for this project.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject _gameObject;
		internal long _serial;
		internal bool _enableCalled;

		public GameObject gameObject {
			get { return _gameObject; }
		}

		public Transform transform {
			get { return _gameObject?._transform; }
		}

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		public Collider collider {
			get { return GetComponent<Collider>(); }
		}

		public Rigidbody rigidbody {
			get { return GetComponent<Rigidbody>(); }
		}

		internal override string GetName() {
			return _gameObject != null ? _gameObject.name : base.GetName();
		}

		internal override void SetName(string value) {
			if (_gameObject != null) {
				_gameObject.name = value;
			} else {
				base.SetName(value);
			}
		}

		public Component GetComponent(Type type) {
			return _gameObject.GetComponent(type);
		}

		public T GetComponent<T>() where T : Component {
			return _gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component {
			return _gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() where T : Component {
			return _gameObject.GetComponentInChildren<T>();
		}

		public Component[] GetComponentsInChildren(Type type) {
			return _gameObject.ComponentsInChildren(type, false).ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : Component {
			return _gameObject.ComponentsInChildren(typeof(T), false).Cast<T>().ToArray();
		}

		// Engine components (particles, audio) start on activation as a scene would have them.
		internal virtual void EngineEnable() {
		}

		internal virtual void EngineDisable() {
		}
	}

	public class Behaviour : Component {
		[SerializeField]
		bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set {
				if (value == _enabled) {
					return;
				}
				_enabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool _awoken;
		internal bool _started;

		public void Invoke(string methodName, float time) {
			Engine.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke(string methodName) {
			Engine.CancelInvoke(this, methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.StartCoroutine(this, routine);
		}
	}

	public class YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal bool _done;
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float _seconds;

		public WaitForSeconds(float seconds) {
			_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}
}
