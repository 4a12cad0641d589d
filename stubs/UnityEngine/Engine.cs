// Stand-in for the Unity engine's player loop (UnityEngine): object registry, lifecycle messages, frames, coroutines, Invoke, destroy queue and scene loading, written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	static class Engine {
		sealed class Routine {
			public MonoBehaviour Owner;
			public IEnumerator Body;
			public Coroutine Handle;
			public object Wait;
			public int YieldFrame;
			public float WakeTime;
			public int EndFrame;
			public bool Done;
		}

		sealed class PendingInvoke {
			public MonoBehaviour Target;
			public string Name;
			public float Time;
			public long Order;
		}

		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<Routine> _routines = new List<Routine>();
		static readonly List<PendingInvoke> _invokes = new List<PendingInvoke>();
		static readonly List<Object> _destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> _delayedDestroys = new List<KeyValuePair<float, Object>>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		static long _serial;
		static long _buildStart = long.MaxValue;
		static bool _inEndOfFrame;
		internal static int Frame;
		internal static string LoadedScene;
		internal static string PendingLevel;

		internal static long NextSerial() {
			return ++_serial;
		}

		internal static void Register(GameObject g) {
			g._serial = NextSerial();
			_objects.Add(g);
		}

		internal static IEnumerable<GameObject> SceneObjects() {
			return _objects.Where(g => !g._destroyed && g.InScene).ToArray();
		}

		internal static IEnumerable<Object> FindObjects(Type type) {
			foreach (GameObject g in SceneObjects()) {
				if (!g.activeInHierarchy) {
					continue;
				}
				if (type.IsInstanceOfType(g)) {
					yield return g;
				}
				foreach (Component c in g._components.ToArray()) {
					if (type.IsInstanceOfType(c) && !c._destroyed) {
						yield return c;
					}
				}
			}
		}

		// ---- lifecycle ----

		static bool Deferred(Component c) {
			return c._serial > _buildStart;
		}

		internal static void ActivateNew(GameObject root) {
			ActivateComponents(root.Tree().SelectMany(g => g._components).ToList());
		}

		internal static void ActivateComponents(List<Component> comps) {
			foreach (Component c in comps) {
				if (c is MonoBehaviour mb && !mb._awoken && !mb._destroyed && !Deferred(mb) && mb._gameObject.IsLive) {
					mb._awoken = true;
					Send(mb, "Awake");
				}
			}
			foreach (Component c in comps) {
				if (c._enableCalled || c._destroyed || Deferred(c) || !c._gameObject.IsLive) {
					continue;
				}
				if (c is Behaviour b && !b.enabled || c is MonoBehaviour m && !m._awoken) {
					continue;
				}
				c._enableCalled = true;
				if (c is MonoBehaviour mb) {
					Send(mb, "OnEnable");
				} else {
					c.EngineEnable();
				}
			}
		}

		static void DeactivateComponents(List<Component> comps, bool stopCoroutines) {
			foreach (Component c in comps) {
				if (c._enableCalled) {
					c._enableCalled = false;
					if (c is MonoBehaviour mb) {
						Send(mb, "OnDisable");
					} else {
						c.EngineDisable();
					}
				}
				if (stopCoroutines && c is MonoBehaviour owner) {
					foreach (Routine r in _routines) {
						if (ReferenceEquals(r.Owner, owner)) {
							Finish(r);
						}
					}
				}
			}
		}

		internal static void LiveChanged(GameObject g, bool before) {
			bool after = g.IsLive;
			if (before == after) {
				return;
			}
			var comps = g.Tree().SelectMany(x => x._components).ToList();
			if (after) {
				ActivateComponents(comps);
			} else {
				DeactivateComponents(comps, true);
			}
		}

		internal static void EnabledChanged(Behaviour b) {
			if (b._destroyed || !b._gameObject.IsLive) {
				return;
			}
			if (b.enabled) {
				ActivateComponents(new List<Component> { b });
			} else {
				DeactivateComponents(new List<Component> { b }, false);
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float delay) {
			if (obj == null) {
				return;
			}
			if (delay <= 0f) {
				_destroyQueue.Add(obj);
			} else {
				_delayedDestroys.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
			}
		}

		internal static void DestroyNow(Object obj) {
			if (obj == null) {
				return;
			}
			if (obj is GameObject g) {
				var tree = g.Tree().ToList();
				var comps = tree.SelectMany(x => x._components).ToList();
				DeactivateComponents(comps, true);
				foreach (Component c in comps) {
					if (c is MonoBehaviour mb && mb._awoken) {
						Send(mb, "OnDestroy");
					}
					c._destroyed = true;
				}
				g._transform.SetParentRaw(null);
				foreach (GameObject x in tree) {
					x._destroyed = true;
				}
			} else if (obj is Component c) {
				// A Transform is skipped here without any message, while Unity logs an error when
				// asked to destroy one and keeps it.
				if (c is Transform) {
					return;
				}
				DeactivateComponents(new List<Component> { c }, true);
				if (c is MonoBehaviour mb && mb._awoken) {
					Send(mb, "OnDestroy");
				}
				c._destroyed = true;
				c._gameObject._components.Remove(c);
			} else {
				obj._destroyed = true;
			}
		}

		static void ProcessDestroys() {
			for (int i = 0; i < _delayedDestroys.Count; i++) {
				if (Time.time >= _delayedDestroys[i].Key) {
					_destroyQueue.Add(_delayedDestroys[i].Value);
					_delayedDestroys.RemoveAt(i--);
				}
			}
			for (int pass = 0; pass < 8 && _destroyQueue.Count > 0; pass++) {
				var batch = _destroyQueue.ToArray();
				_destroyQueue.Clear();
				foreach (Object o in batch) {
					DestroyNow(o);
				}
			}
			_objects.RemoveAll(g => g._destroyed);
		}

		// ---- messages ----

		static MethodInfo Find(Type type, string name, bool parameterless) {
			lock (_methods) {
				if (_methods.TryGetValue((type, name), out MethodInfo found)) {
					return found != null && parameterless && found.GetParameters().Length > 0 ? null : found;
				}
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
					found = t.GetMethods(flags)
						.Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
						.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
					if (found != null) {
						break;
					}
				}
				_methods[(type, name)] = found;
				return found != null && parameterless && found.GetParameters().Length > 0 ? null : found;
			}
		}

		internal static bool Has(MonoBehaviour mb, string name) {
			return Find(mb.GetType(), name, false) != null;
		}

		internal static object Send(MonoBehaviour mb, string name, object arg = null, bool hasArg = false) {
			MethodInfo m = Find(mb.GetType(), name, false);
			if (m == null) {
				return null;
			}
			int count = m.GetParameters().Length;
			if (count == 1 && !hasArg) {
				return null;
			}
			return Call(mb, m, count == 1 ? new[] { arg } : null);
		}

		static object Call(MonoBehaviour mb, MethodInfo m, object[] args) {
			try {
				return m.Invoke(mb, args);
			} catch (TargetInvocationException e) {
				Report(e.InnerException ?? e);
			}
			return null;
		}

		internal static void Report(Exception e) {
			Host.Errors.Add(e);
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message);
			Console.Error.WriteLine(e.StackTrace);
		}

		// Live behaviours (scene, active in hierarchy, enabled) in creation order.
		static List<MonoBehaviour> LiveBehaviours() {
			var list = new List<MonoBehaviour>();
			foreach (GameObject g in _objects.ToArray()) {
				if (!g.IsLive) {
					continue;
				}
				foreach (Component c in g._components) {
					if (c is MonoBehaviour mb && mb.enabled && mb._enableCalled) {
						list.Add(mb);
					}
				}
			}
			return list;
		}

		static bool StillLive(MonoBehaviour mb) {
			return !mb._destroyed && mb.enabled && mb._enableCalled && mb._gameObject.IsLive;
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body) {
			var r = new Routine { Owner = owner, Body = body, Handle = new Coroutine() };
			if (body == null || owner._destroyed || !owner._gameObject.IsLive) {
				Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				r.Handle._done = true;
				return r.Handle;
			}
			Advance(r);
			if (!r.Done) {
				_routines.Add(r);
			}
			return r.Handle;
		}

		static void Finish(Routine r) {
			r.Done = true;
			r.Handle._done = true;
		}

		static void Advance(Routine r) {
			bool more;
			try {
				more = r.Body.MoveNext();
			} catch (Exception e) {
				Report(e);
				more = false;
			}
			if (!more) {
				Finish(r);
				return;
			}
			r.Wait = r.Body.Current;
			r.YieldFrame = Frame;
			if (r.Wait is WaitForSeconds ws) {
				r.WakeTime = Time.time + ws._seconds;
			} else if (r.Wait is WaitForEndOfFrame) {
				r.EndFrame = _inEndOfFrame ? Frame + 1 : Frame;
			}
		}

		static bool Ready(Routine r, bool endOfFrame) {
			if (r.Wait is WaitForEndOfFrame) {
				return endOfFrame && Frame >= r.EndFrame;
			}
			if (endOfFrame || Frame <= r.YieldFrame) {
				return false;
			}
			switch (r.Wait) {
				case WaitForSeconds _:
					return Time.time >= r.WakeTime;
				case WWW www:
					return www.isDone;
				case Coroutine c:
					return c._done;
				default:
					return true;
			}
		}

		static void RunRoutines(bool endOfFrame) {
			foreach (Routine r in _routines.ToArray()) {
				if (r.Done) {
					continue;
				}
				if (r.Owner._destroyed) {
					Finish(r);
				} else if (Ready(r, endOfFrame)) {
					Advance(r);
				}
			}
			_routines.RemoveAll(r => r.Done);
		}

		internal static void AddInvoke(MonoBehaviour target, string name, float delay) {
			_invokes.Add(new PendingInvoke { Target = target, Name = name, Time = Time.time + delay, Order = NextSerial() });
		}

		internal static void CancelInvoke(MonoBehaviour target, string name) {
			_invokes.RemoveAll(i => ReferenceEquals(i.Target, target) && i.Name == name);
		}

		static void RunInvokes() {
			var due = _invokes.Where(i => Time.time >= i.Time).OrderBy(i => i.Time).ThenBy(i => i.Order).ToList();
			foreach (PendingInvoke i in due) {
				_invokes.Remove(i);
				if (i.Target._destroyed) {
					continue;
				}
				MethodInfo m = Find(i.Target.GetType(), i.Name, true);
				if (m == null) {
					Console.Error.WriteLine("Trying to Invoke method: " + i.Target.GetType().Name + "." + i.Name + " couldn't be called.");
					continue;
				}
				Call(i.Target, m, null);
			}
		}

		// ---- the frame ----

		internal static void Step() {
			// Time moves by the fixed Host.FrameTime each frame here, while Unity measures real
			// elapsed time unless a capture frame rate is set.
			Frame++;
			Time.Advance(Host.FrameTime);
			Input.BeginFrame();
			foreach (MonoBehaviour mb in LiveBehaviours()) {
				if (!mb._started && StillLive(mb)) {
					mb._started = true;
					if (Send(mb, "Start") is IEnumerator routine) {
						StartCoroutine(mb, routine);
					}
				}
			}
			// This loop sends no FixedUpdate or LateUpdate, which Unity also sends during a frame.
			foreach (MonoBehaviour mb in LiveBehaviours()) {
				if (mb._started && StillLive(mb)) {
					Send(mb, "Update");
				}
			}
			RunRoutines(false);
			RunInvokes();
			// Here this runs after Update, coroutines and Invoke, while Unity runs its physics
			// step and trigger messages before Update.
			Physics.DetectTriggers();
			GUILayout.BeginPass();
			// OnGUI is sent once per frame here, ahead of OnPostRender, while Unity sends it after
			// rendering, once for each GUI event such as layout and repaint.
			foreach (MonoBehaviour mb in LiveBehaviours()) {
				if (StillLive(mb) && Has(mb, "OnGUI")) {
					Send(mb, "OnGUI");
				}
			}
			GUILayout.EndPass();
			foreach (Camera cam in FindObjects(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToList()) {
				foreach (Component c in cam._gameObject._components.ToArray()) {
					if (c is MonoBehaviour mb && StillLive(mb)) {
						Send(mb, "OnPostRender");
					}
				}
			}
			_inEndOfFrame = true;
			RunRoutines(true);
			_inEndOfFrame = false;
			// Destroys happen here only after the end-of-frame coroutines, while Unity carries
			// them out after the Update loop and before rendering.
			ProcessDestroys();
			if (PendingLevel != null) {
				string level = PendingLevel;
				PendingLevel = null;
				LoadScene(level);
			}
		}

		internal static void LoadScene(string name) {
			if (!Scenes.TryGetValue(name, out Action build)) {
				Console.Error.WriteLine("Level '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			foreach (GameObject g in SceneObjects()) {
				if (!g._destroyed && g._transform._parent == null && !g._dontDestroy) {
					DestroyNow(g);
				}
			}
			_objects.RemoveAll(g => g._destroyed);
			Physics.ForgetDestroyed();
			_buildStart = _serial;
			long start = _serial;
			try {
				build();
			} finally {
				_buildStart = long.MaxValue;
			}
			LoadedScene = name;
			var comps = _objects.Where(g => !g._destroyed && g.InScene)
				.SelectMany(g => g._components).Where(c => c._serial > start).OrderBy(c => c._serial).ToList();
			ActivateComponents(comps);
		}

		internal static void Reset() {
			foreach (GameObject g in _objects) {
				g._destroyed = true;
				foreach (Component c in g._components) {
					c._destroyed = true;
				}
			}
			_objects.Clear();
			_routines.Clear();
			_invokes.Clear();
			_destroyQueue.Clear();
			_delayedDestroys.Clear();
			Scenes.Clear();
			Frame = 0;
			LoadedScene = null;
			PendingLevel = null;
			_buildStart = long.MaxValue;
			Physics.ForgetDestroyed();
		}
	}
}
