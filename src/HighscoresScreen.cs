using UnityEngine;

/// <summary>
/// The menu's highscores page: each time the page becomes the current one, the top rows of one
/// highscore list are loaded and listed through HighscoreItem rows, or the error is shown.
/// </summary>
public class HighscoresScreen : MonoBehaviour {

	public GameObject HighscoreItem;
	public dfScrollPanel HighscoresList;
	public dfLabel Message;
	public HighScoreType Type = HighScoreType.Campaign;

	private MenuScreen _screen;
	private bool _wasCurrent;
	private int _zIndex;

	public void Start() {
		_screen = GetComponent<MenuScreen>();
		Message.Hide();
	}

	public void Update() {
		bool current = _screen.IsCurrentScreen;
		if (current && !_wasCurrent) {
			GameManager.instance.HighscoresManager.LoadTop(Type, ShowRows);
		}
		_wasCurrent = current;
	}

	void ShowRows() {
		foreach (Transform t in HighscoresList.transform) {
			Destroy(t.gameObject);
		}

		HighscoresManager manager = GameManager.instance.HighscoresManager;
		if (manager.ErrorLastLoad) {
			Message.Text = manager.LastError;
			Message.Show();
			return;
		}
		Message.Hide();

		foreach (HighScore h in manager.Highscores) {
			GameObject item = (GameObject)Instantiate(HighscoreItem);
			item.GetComponent<HighscoreItem>().Init(1, h.Marked, h.Rank, h.Score, h.Name, h.Stars);
			dfPanel panel = item.GetComponent<dfPanel>();
			panel.ZOrder = _zIndex++;
			panel.Width = HighscoresList.Width;
			HighscoresList.AddControl(panel);
		}
	}
}
