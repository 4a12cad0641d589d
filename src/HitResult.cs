/*
 * Bundles a hit's kill flag, points, money and world position; construction starts with Killed
 * false.
 */
using UnityEngine;

public struct HitResult
{
	public bool Killed;
	public int Points;
	public int Money;
	public Vector3 Position;

	public HitResult(Vector3 position, int Points, int Money)
	{
		Killed = false;
		Position = position;
		this.Points = Points;
		this.Money = Money;
	}
}
