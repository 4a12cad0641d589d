/*
 * Bobs the object around its parent with a vertical sine at Speed with a random phase, plus a
 * horizontal sine at Speed/3. Start scales Amp and Speed by 0.8 to 1, and movement stops once the
 * owner is destroyed.
 */
using UnityEngine;
using System;

public class Hover : State
{
	public float Amp = 0.4f;
	public float Speed = 1.2f;

	float _floatOffset;
	float _wobbleDuration;
	float _wobbleTime;
	int _wobbleMod;
	
	void Start()
	{
		_floatOffset = UnityEngine.Random.Range(0f, 3f);
		Amp *= UnityEngine.Random.Range(0.8f, 1f);
		Speed *= UnityEngine.Random.Range(0.8f, 1f);
	}
	
	void Update()
	{
		if (!_ownerDestroyed)
		{
			transform.position = transform.parent.position + new Vector3(Amp * Mathf.Sin(Speed/3 * Time.time),
			                                                              Amp * Mathf.Sin(Speed * (Time.time + _floatOffset)),
			                                                              0.0f);
		}
	}
}
