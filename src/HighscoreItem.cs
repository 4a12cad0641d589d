using UnityEngine;

/// <summary>
/// One row of a highscore list. The player's own row shows its Marker.
/// </summary>
public class HighscoreItem : MonoBehaviour {
	public dfLabel Rank;
	public dfLabel Score;
	public dfLabel Name;
	public dfLabel Stars;
	public dfControl Marker;

	public void Init(int mode, bool marked, int rank, int score, string name, int stars) {
		Rank.Text = rank + ".";
		Score.Text = GameManager.FormatPoints(score);
		Name.Text = name;
		Stars.Text = "[sprite \"star_gold2dark_96B\"] " + stars;

		if (Marker != null) {
			if (marked) {
				Marker.Show();
			} else {
				Marker.Hide();
			}
		}
	}
}
