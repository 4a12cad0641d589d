/*
 * Talk components each carry one line of dialogue: its order, its text, whether it can be skipped
 * and how long it lasts. Each subclass supplies a base sprite name and a mood, and these two are
 * joined to name the sprite; TalkVillain with Mood Angry gives "VillainAngry". BackgroundGrabber
 * captures the screen after a camera renders, when asked, and hands the texture to a callback.
 */
using UnityEngine;

public abstract class Talk : MonoBehaviour 
{
	public int Order;
	public string Text;

	public string SpriteName { get { return GetBaseSprite () + GetMood (); }}

	protected abstract string GetBaseSprite ();
	protected abstract string GetMood ();

	public bool Skip = true;
	public float Duration;

	/// <summary>
	/// Blink is true only for a skippable line that has no timed duration.
	/// </summary>
	public bool Blink {get { return Skip && Duration == 0f ;}}
}

public class TalkVillain : Talk 
{
	public enum MoodType
	{
		Neutral,
		Talk,
		Angry,
		Panic,
		CrazyGrin,
		Laugh,
		TalkAngry
	}

	public MoodType Mood;


	protected override string GetBaseSprite ()
	{
		return "Villain";
	}

	protected override string GetMood()
	{
		// The enum member name is used as written, so renaming a member changes which sprite name
		// is produced.
		return Mood.ToString();
	}
}

public class TalkVillain2 : Talk 
{
	public enum MoodType
	{
		Angry,
		AngryGrin,
		Laugh,
		Neutral,
		Panic,
		Scared,
		Surprised,
		Talk,
		Shadow
	}
	
	public MoodType Mood;
	
	
	protected override string GetBaseSprite ()
	{
		return "Villain2";
	}
	
	protected override string GetMood()
	{
		return Mood.ToString();
	}
}

public class TalkOfficer : Talk
{
	public enum MoodType
	{
		Neutral,
		Panic,
		Scared,
		Talk,
		Eager,
		Annoyed,
		AngryGrin,
		Happy
	}

	public MoodType Mood;

	protected override string GetBaseSprite ()
	{
			return "Officer";
	}

	protected override string GetMood()
	{
			return Mood.ToString();
	}
}

public class TalkMinion : Talk
{
	public enum MoodType
	{
		Pilot,
		/// <summary>
		/// This mood yields "MinionRED", with the case kept as written.
		/// </summary>
		RED
	}
	
	public MoodType Mood;
	
	protected override string GetBaseSprite ()
	{
		return "Minion";
	}
	
	protected override string GetMood()
	{
		return Mood.ToString();
	}
}

public class BackgroundGrabber : MonoBehaviour
{
	private bool _doGrab = false;

	private System.Action<Texture2D> _callback;
	public void AskForBackgroundGrab (System.Action<Texture2D> callback)
	{
		// The capture waits for the next OnPostRender, which Unity calls on a camera's GameObject.
		// A second request before then replaces the callback.
		_doGrab = true;
		_callback = callback;
	}

	void OnPostRender()
	{
		if (_doGrab) {
			_doGrab = false;

			// ReadPixels copies the full screen from the active render target into an RGB24
			// texture without mipmaps, and Apply uploads it to the GPU before the callback
			// receives it.
			Texture2D grab = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			grab.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0, false);
			grab.Apply ();

			if (_callback != null)
				_callback.Invoke (grab);
		}
	}
}
