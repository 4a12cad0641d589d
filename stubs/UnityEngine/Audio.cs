// Stand-in for the Unity engine's audio (UnityEngine): clips are blank, sources keep their state and play for the clip's length, written for this project.
namespace UnityEngine {
	public sealed class AudioClip : Object {
		[SerializeField]
		float _length = 1f;

		public float length {
			get { return _length; }
		}
	}

	public sealed class AudioSource : Behaviour {
		[SerializeField]
		AudioClip _clip;
		[SerializeField]
		bool _playOnAwake = true;
		[SerializeField]
		bool _loop;
		[SerializeField]
		bool _mute;
		[SerializeField]
		float _volume = 1f;
		bool _playing;
		float _playStart;

		public AudioClip clip {
			get { return _clip; }
			set { _clip = value; }
		}

		public bool loop {
			get { return _loop; }
			set { _loop = value; }
		}

		public bool mute {
			get { return _mute; }
			set { _mute = value; }
		}

		public float volume {
			get { return _volume; }
			set { _volume = Mathf.Clamp(value, 0f, 1f); }
		}

		public bool isPlaying {
			get {
				if (_playing && !_loop && (_clip == null || Time.realtimeSinceStartup >= _playStart + _clip.length)) {
					_playing = false;
				}
				return _playing;
			}
		}

		public void Play() {
			if (_clip == null || !enabled || !gameObject.activeInHierarchy) {
				return;
			}
			_playing = true;
			_playStart = Time.realtimeSinceStartup;
		}

		// A temporary object at the position plays the clip and is destroyed when it ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) {
			if (clip == null) {
				return;
			}
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length);
		}

		internal override void EngineEnable() {
			if (_playOnAwake) {
				Play();
			}
		}

		internal override void EngineDisable() {
			_playing = false;
		}
	}
}
