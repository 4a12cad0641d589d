/*
 * Keeps the sound and music switches, saving each change to PlayerPrefs as 1 or 0 and reading both
 * back in the constructor. The music switch also mutes or unmutes whichever AudioSource was last
 * attached.
 */
using UnityEngine;

public class GameSettings
{ 
	public static float TIMERATIO = 1.1f;
	public static float DifficultyRatio = 1.0f;

	private AudioSource _musicSource;
	private bool _soundEnabled;
	private bool _musicEnabled;

	public AudioSource MusicSource { set
		{ 
			_musicSource = value;
			_musicSource.mute = !_musicEnabled;
		} }
	public bool SoundEnabled
	{
		get {return _soundEnabled;}
		set {
			_soundEnabled = value;
			PlayerPrefs.SetInt("sound", _soundEnabled ? 1 : 0);
		}
	}
	public bool MusicEnabled
	{
		get {return _musicEnabled;}
		set {
			_musicEnabled = value;
			PlayerPrefs.SetInt("music", _musicEnabled ? 1 : 0);
			// Before a source is attached, only the flag is stored; assigning MusicSource later
			// applies it.
			if (_musicSource != null) 
			{
				_musicSource.mute = !_musicEnabled;
			}
		}
	} 
	
	public static bool LowQuality {get; private set;}
	
    public GameSettings()
    {
		LowQuality = false;
		
		// A missing key reads as 1, so both start enabled.
		_soundEnabled = (PlayerPrefs.GetInt("sound", 1) == 1);
		_musicEnabled = (PlayerPrefs.GetInt("music", 1) == 1);
    }
}
