using UnityEngine;

/// <summary>
/// A barrage balloon over the city. It rises from below the screen to its place and stays there
/// until an enemy missile runs into it.
/// </summary>
public class BarrageBalloon : MonoBehaviour {
	public float RiseSpeed = 4f;
	public GameObject PopExplosion;
	public AudioClip PopSound;

	private Vector3 _target;
	private bool _rising;
	private bool _popped;

	/// <summary>
	/// The balloon may sit in a child of the object the level manager places, so the whole object
	/// moves and goes.
	/// </summary>
	private Transform Root {
		get {
			Transform root = transform;
			while (root.parent != null) {
				root = root.parent;
			}
			return root;
		}
	}

	/// <summary>
	/// The index is the balloon's slot in the level manager's list; the balloon itself needs only
	/// its place.
	/// </summary>
	public void Init(int index, Vector3 target) {
		_target = target;
		_rising = true;
	}

	public void Update() {
		if (!_rising) {
			return;
		}

		Transform root = Root;
		root.position = Vector3.MoveTowards(root.position, _target, RiseSpeed * Time.deltaTime);
		if (root.position == _target) {
			_rising = false;
		}
	}

	public void DoDestroy() {
		if (_popped) {
			return;
		}
		_popped = true;

		AudioUtil.PlayClipAtPoint(PopSound, Camera.main.transform.position, 1f);
		if (PopExplosion != null) {
			ObjectPool.NewObject(PopExplosion, transform.position, Quaternion.identity);
		}
		Destroy(Root.gameObject);
	}
}
