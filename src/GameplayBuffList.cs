/*
 * Adds one row per timed power-up and places each new row just below the lowest row still alive,
 * so destroyed rows are pruned first.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The on-screen list of running power-ups: one row per timed effect, stacked downwards in this
/// control.
/// </summary>
public class GameplayBuffList : MonoBehaviour {
	public GameObject BuffItemPrefab;

	private List<GameplayBuffItem> _items = new List<GameplayBuffItem>();

	public void AddBuff(PowerUpEffect powerUpEffect) {
		// Rows destroyed through GameplayBuffItem.Remove compare equal to null, and dropping them
		// keeps them out of the placement scan.
		_items.RemoveAll(i => i == null);

		// The new row's top is the largest bottom edge among the live rows. For example, rows at y
		// 0 and 20 that are each 20 high give 40; with no rows it stays 0.
		float y = 0f;
		foreach (GameplayBuffItem item in _items) {
			dfControl row = item.GetComponent<dfControl>();
			y = Mathf.Max(y, row.RelativePosition.y + row.Height);
		}

		GameObject rowObject = (GameObject)Instantiate(BuffItemPrefab);
		dfControl rowControl = rowObject.GetComponent<dfControl>();
		GetComponent<dfControl>().AddControl(rowControl);
		rowControl.RelativePosition = new Vector3(0f, y, 0f);
		rowControl.Show();

		GameplayBuffItem buffItem = rowObject.GetComponent<GameplayBuffItem>();
		buffItem.Init(powerUpEffect);
		_items.Add(buffItem);
	}
}
