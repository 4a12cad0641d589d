using UnityEngine;

public class MoveAtSpawn : MonoBehaviour {
	public Vector3 moveAtSpawn;
	
	// Use this for initialization
	void Start () {
		// Translate works in local space by default, so the offset follows the object's rotation.
		transform.Translate(moveAtSpawn);
	}
}
