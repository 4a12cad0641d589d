using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows talk lines in the level's talk panel: the speaker's sprite and the text. A skippable line
/// waits for a click on the panel, a line with a duration goes on by itself. Talks run while the
/// game is paused, so the timing is in real time.
/// </summary>
public class GamePlayTalk : MonoBehaviour {
	public dfPanel Panel;
	public dfLabel Text;
	public dfSprite Speaker;
	/// <summary>
	/// Blinks while a line waits for the click.
	/// </summary>
	public dfControl ContinueMarker;

	private const float BlinkTime = 0.5f;

	private static GamePlayTalk _instance;

	private class Queued {
		public List<Talk> Lines;
		public Action OnComplete;
	}

	private Queue<Queued> _waiting = new Queue<Queued>();
	private List<Talk> _lines;
	private Action _onComplete;
	private int _line;
	private float _lineStart;
	private bool _running;

	public static void StartTalk(List<Talk> talk, Action onComplete) {
		if (talk == null || talk.Count == 0) {
			if (onComplete != null) {
				onComplete();
			}
			return;
		}
		if (_instance == null) {
			Debug.LogWarning("No talk panel in the scene");
			if (onComplete != null) {
				onComplete();
			}
			return;
		}

		// A talk that comes while another is shown follows it.
		if (_instance._running) {
			_instance._waiting.Enqueue(new Queued { Lines = talk, OnComplete = onComplete });
		} else {
			_instance.Begin(talk, onComplete);
		}
	}

	public void Awake() {
		_instance = this;
		Panel.Hide();
	}

	public void OnDestroy() {
		if (_instance == this) {
			_instance = null;
		}
	}

	/// <summary>
	/// Bound to the panel's Click.
	/// </summary>
	public void ClickTalk() {
		if (_running && WaitsForClick(_lines[_line])) {
			NextLine();
		}
	}

	public void Update() {
		if (!_running) {
			return;
		}

		Talk line = _lines[_line];
		float shown = Time.realtimeSinceStartup - _lineStart;
		if (line.Duration > 0f && shown >= line.Duration) {
			NextLine();
			return;
		}

		if (ContinueMarker != null && line.Blink) {
			bool on = ((int)(shown / BlinkTime)) % 2 == 0;
			if (on != ContinueMarker.IsVisible) {
				if (on) {
					ContinueMarker.Show();
				} else {
					ContinueMarker.Hide();
				}
			}
		}
	}

	private void Begin(List<Talk> talk, Action onComplete) {
		_lines = talk;
		_onComplete = onComplete;
		_line = 0;
		_running = true;
		SetShowingDialog(true);

		Panel.Show();
		Panel.BringToFront();
		ShowLine();
	}

	private void NextLine() {
		_line++;
		if (_line < _lines.Count) {
			ShowLine();
			return;
		}

		_running = false;
		Panel.Hide();
		SetShowingDialog(false);

		Action done = _onComplete;
		_onComplete = null;
		if (done != null) {
			done();
		}

		if (!_running && _waiting.Count > 0) {
			Queued next = _waiting.Dequeue();
			Begin(next.Lines, next.OnComplete);
		}
	}

	private void ShowLine() {
		Talk line = _lines[_line];
		Text.Text = line.Text;
		if (Speaker != null) {
			Speaker.SpriteName = line.SpriteName;
		}
		if (ContinueMarker != null) {
			if (line.Blink) {
				ContinueMarker.Show();
			} else {
				ContinueMarker.Hide();
			}
		}
		_lineStart = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// A line that neither can be skipped nor ends by itself would never end, so it waits for the
	/// click as well.
	/// </summary>
	private static bool WaitsForClick(Talk line) {
		return line.Skip || line.Duration <= 0f;
	}

	/// <summary>
	/// Taps that close the talk must not fire missiles.
	/// </summary>
	private static void SetShowingDialog(bool showing) {
		LevelManager levelManager = GameManager.instance.LevelManager;
		if (levelManager != null) {
			levelManager.ShowingDialog = showing;
		}
	}
}
