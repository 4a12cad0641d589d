using UnityEngine;

public static class AudioUtil {
	/// <summary>
	/// Plays nothing while sound is off in the settings, or when no clip is set.
	/// </summary>
	public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) {
		if (clip == null || !GameManager.instance.GameSettings.SoundEnabled) {
			return;
		}
		AudioSource.PlayClipAtPoint(clip, position, volume);
	}
}
