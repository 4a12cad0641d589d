/*
 * Builds a zigzag flight path for a pooled missile, from above the screen down to one randomly
 * chosen Targetable, then flies it one waypoint at a time. DoPoolResetAndStart scales speed and
 * damage by difficulty, fills _targets from the bottom up and reverses the list. DoUpdate steers
 * toward _targets[0] and removes it once the missile is within one unit.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomingMissile : BasicMissile
{
	private List<Vector3> _targets;
	private Vector3 _refVelocity;

	protected override void DoPoolInit()
	{
		SpeedOriginal = speed;
		DamageOriginal = damage;
	}

	protected override void DoPoolResetAndStart()
	{
		// Both values are restored from the originals first, so the difficulty multipliers never
		// compound when a pooled missile is reused.
		speed = SpeedOriginal;
		damage = DamageOriginal;
		if (GameSettings.DifficultyRatio < 1.25f)
		{
			speed *= 1.3f;
		}
		else if (GameSettings.DifficultyRatio < 1.5f)
		{
			speed *= 1;
			damage *= 1.5f;
		}
		else
		{
			speed *= 0.8f;
			damage *= 2.5f;
		}
		_refVelocity = Vector3.zero;
		List<Targetable> possibleTargets = PossibleTargets();
		if (possibleTargets.Count == 0)
		{
			DoDestroy();
			return;
		}
		Targetable target = possibleTargets[Random.Range(0, possibleTargets.Count)];
		_targets = new List<Vector3>();

		Vector3 targetPos = target.transform.position;
		targetPos.y = -2;
		_targets.Add(targetPos);
		// Only y changes here, so the first climbing waypoint keeps the target's own x.
		targetPos.y = 8;
		int dir = 1;
		// Example with HeightRatio 1: waypoints climb from y 8 in integer steps of 4 to 6 until
		// they reach 28, and x alternates sign between 18 and 24, since the integer Random.Range
		// excludes its max.
		while (targetPos.y < 28 * CameraResizer.HeightRatio)
		{
			_targets.Add(targetPos);
			targetPos.y += Random.Range(4, 7) * CameraResizer.HeightRatio;
			targetPos.x = Random.Range(18, 25) * dir;
			dir *= -1;
		}
		targetPos.y = CameraResizer.TopEdge;
		transform.position = targetPos;

		// After the reverse, index 0 is the waypoint nearest the spawn point and the last entry is
		// the target at y -2.
		_targets.Reverse();
		transform.LookAt(_targets[0]);
	}

	protected override void DoUpdate()
	{
		if (_targets.Count > 0)
		{
			// Intermediate waypoints use speed as SmoothDamp's smooth time, so a larger speed
			// value makes the missile slower; the final dive uses 0.05 s.
			Vector3 pos = _targets.Count > 1 ? Vector3.SmoothDamp(rigidbody.position, _targets[0], ref _refVelocity, speed, Mathf.Infinity, Time.deltaTime) : Vector3.SmoothDamp(rigidbody.position, _targets[0], ref _refVelocity, .05f, Mathf.Infinity, Time.deltaTime);
			rigidbody.MovePosition(pos);
			if ((_targets[0] - transform.position).sqrMagnitude > 1)
			{
				return;
			}

			_targets.RemoveAt(0);
			if (_targets.Count > 0)
			{
				transform.LookAt(_targets[0]);
			}
		}
	}
}
