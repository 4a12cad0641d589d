using System.Globalization;
using UnityEngine;

/// <summary>
/// Counts frames while logging is on and logs the average frame rate when it is turned off.
/// </summary>
public class FPS : MonoBehaviour {
	private bool _log;
	private int _frames;
	private float _startTime;

	public bool Log {
		set {
			if (value == _log) {
				return;
			}
			_log = value;
			if (_log) {
				_frames = 0;
				_startTime = Time.realtimeSinceStartup;
			} else {
				// Real time, so pauses with a time scale of 0 still count as frames shown.
				float seconds = Time.realtimeSinceStartup - _startTime;
				float fps = seconds > 0f ? _frames / seconds : 0f;
				Debug.Log("Average FPS: " + fps.ToString("0.0", CultureInfo.InvariantCulture));
			}
		}
	}

	public void Update() {
		if (_log) {
			_frames++;
		}
	}
}
