/*
 * Draws a short-lived line from a firing object to a target point. Init plays the fire sound at
 * the camera and sets both line ends; each frame after that, the start end follows the origin
 * object until TimeToLive drops below zero and the beam destroys itself.
 */
using UnityEngine;

public class Beam : MonoBehaviour {

	public float Speed;
	public float TimeToLive;

	private LineRenderer _lr;
	private GameObject _origin;

	public AudioClip FireSound;
	
	// Use this for initialization
	public void Awake () {
		_lr = GetComponent<LineRenderer>();
	}
	
	/// <summary>
	/// Needs Awake to have fetched the LineRenderer first. The end point stays fixed at target,
	/// while point 0 is only a first value that Update overwrites.
	/// </summary>
	public void Init(GameObject origin, Vector3 target) {
		_origin = origin;
		AudioUtil.PlayClipAtPoint(FireSound, Camera.main.transform.position, 1);
		_lr.SetPosition(0, transform.position);
		_lr.SetPosition(1, target);
	}
	
	// Update is called once per frame
	public void Update () {
	
		_lr.SetPosition(0, _origin.transform.position);
		TimeToLive -= Time.deltaTime;
		if(TimeToLive < 0) {
			Destroy(gameObject);			
		}
	}
}
