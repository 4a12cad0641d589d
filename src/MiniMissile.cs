using UnityEngine;

public class MiniMissile : MonoBehaviour {

	//missile details
	public float speed;
	public float damage;
	
	//targeting
	public Vector3 _target;
	
	//helper
	private Vector3 _targetVector;

	public void Init(Vector3 target) {
		// Damage is multiplied in place: Medium ×2, Hard ×4, so 5 becomes 20 on Hard. A second
		// Init call multiplies again.
		if(Levels.Current.Difficulty == Difficulty.Medium) {
			damage = damage*2;
		} else if (Levels.Current.Difficulty == Difficulty.Hard) {
			damage = damage*4;
		}

		_target = target;
		_targetVector = target - transform.position;
		_targetVector.Normalize();
		
		transform.LookAt(_target);
	}
	
	// Update is called once per frame
	public void Update () {
		// MoveTowards stops exactly at the target and never overshoots.
		transform.position = Vector3.MoveTowards(transform.position, _target, Time.deltaTime*speed);
	}

	public void OnTriggerEnter(Collider triggerCollider) {	
		Targetable t = triggerCollider.gameObject.GetComponent<Targetable>();
		if(t == null) {
			doDestroy();
			return;
		}
		
		t.takeDamage(damage);
		// A mini that has hit a target stays where it hit and hits nothing more.
		collider.enabled = false;
		enabled = false;
		doDestroy();
	}

	private void doDestroy() {
		// The object is removed one second after the hit, not at once.
		Destroy(gameObject, 1);
	}
}
