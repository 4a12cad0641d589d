using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out copies of prefabs. Copies that carry a PoolObject go back to the pool instead of
/// being destroyed and are handed out again; everything else is just instantiated. The pool
/// belongs to the scene, so a new level starts with empty pools.
/// </summary>
public class ObjectPool : MonoBehaviour {
	/// <summary>
	/// GUI labels in use at once per prefab, unless the prefab's MaxInstances says otherwise.
	/// </summary>
	private const int DFPoolSize = 20;

	private class Entry {
		public GameObject Root;
		public PoolObject Pooled;
	}

	private static ObjectPool _instance;

	private Dictionary<GameObject, List<Entry>> _pools = new Dictionary<GameObject, List<Entry>>();

	public static ObjectPool instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<ObjectPool>();
				if (_instance == null) {
					_instance = new GameObject("ObjectPool").AddComponent<ObjectPool>();
				}
			}
			return _instance;
		}
	}

	public void Init() {
		_pools.Clear();
	}

	public static GameObject NewObject(GameObject prefab, Vector3 position, Quaternion rotation) {
		return instance.Take(prefab, position, rotation);
	}

	/// <summary>
	/// A GUI label added to the manager, hidden until the caller shows it. Null when all labels of
	/// this prefab are in use.
	/// </summary>
	public static GameObject NewDFObject(dfGUIManager manager, GameObject prefab) {
		return instance.TakeDF(manager, prefab);
	}

	private GameObject Take(GameObject prefab, Vector3 position, Quaternion rotation) {
		PoolObject template = FindPoolObject(prefab);
		if (template == null) {
			return (GameObject)Instantiate(prefab, position, rotation);
		}

		List<Entry> pool = null;
		if (template.UsePool) {
			pool = PoolFor(prefab);
			foreach (Entry entry in pool) {
				if (!entry.Pooled.IsInUse) {
					Transform root = entry.Root.transform;
					root.position = position;
					root.rotation = rotation;
					root.localScale = prefab.transform.localScale;
					entry.Pooled.IsInUse = true;
					entry.Pooled.PoolResetAndStart();
					return entry.Root;
				}
			}
		}

		GameObject copy = (GameObject)Instantiate(prefab, position, rotation);
		PoolObject pooled = FindPoolObject(copy);
		// Past MaxInstances the copy is not kept; it is destroyed when it goes back.
		bool keep = pool != null && (template.MaxInstances <= 0 || pool.Count < template.MaxInstances);
		Prepare(copy, pooled, prefab, keep);
		if (keep) {
			pool.Add(new Entry { Root = copy, Pooled = pooled });
		}
		pooled.IsInUse = true;
		pooled.PoolResetAndStart();
		return copy;
	}

	private GameObject TakeDF(dfGUIManager manager, GameObject prefab) {
		PoolDFObject template = prefab.GetComponent<PoolDFObject>();
		if (template == null) {
			GameObject plain = (GameObject)Instantiate(prefab);
			manager.AddControl(plain.GetComponent<dfControl>());
			return plain;
		}

		List<Entry> pool = PoolFor(prefab);
		foreach (Entry entry in pool) {
			if (!entry.Pooled.IsInUse) {
				entry.Pooled.IsInUse = true;
				entry.Pooled.PoolResetAndStart();
				return entry.Root;
			}
		}

		int max = template.MaxInstances > 0 ? template.MaxInstances : DFPoolSize;
		if (pool.Count >= max) {
			return null;
		}

		GameObject copy = (GameObject)Instantiate(prefab);
		PoolDFObject label = copy.GetComponent<PoolDFObject>();
		if (label.DFObject == null) {
			label.DFObject = copy.GetComponent<dfControl>();
		}
		manager.AddControl(label.DFObject);
		label.DFObject.Hide();
		Prepare(copy, label, prefab, true);
		pool.Add(new Entry { Root = copy, Pooled = label });
		label.IsInUse = true;
		label.PoolResetAndStart();
		return copy;
	}

	private static void Prepare(GameObject copy, PoolObject pooled, GameObject prefab, bool inPool) {
		if (pooled.RootObject == null) {
			pooled.RootObject = copy;
		}
		pooled.PrefabName = prefab.name;
		pooled.IsInPool = inPool;
		pooled.InitInPool();
	}

	private List<Entry> PoolFor(GameObject prefab) {
		List<Entry> pool;
		if (!_pools.TryGetValue(prefab, out pool)) {
			pool = new List<Entry>();
			_pools.Add(prefab, pool);
		}
		pool.RemoveAll(e => e.Root == null || e.Pooled == null);
		return pool;
	}

	/// <summary>
	/// The PoolObject of the root itself, or else the child one that names the root as its
	/// RootObject (a boss may carry other PoolObjects in its children).
	/// </summary>
	private static PoolObject FindPoolObject(GameObject go) {
		PoolObject own = go.GetComponent<PoolObject>();
		if (own != null) {
			return own;
		}
		PoolObject[] children = go.transform.GetComponentsInChildren<PoolObject>();
		foreach (PoolObject child in children) {
			if (child.RootObject == go) {
				return child;
			}
		}
		return children.Length > 0 ? children[0] : null;
	}
}
