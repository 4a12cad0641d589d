// Stand-in for the Unity engine's Time (UnityEngine): the host's game clock, scaled and unscaled, written for this project.
namespace UnityEngine {
	public static class Time {
		static float _timeScale = 1f;

		public static float deltaTime { get; private set; }

		public static float time { get; private set; }

		public static float realtimeSinceStartup { get; private set; }

		public static float timeScale {
			get { return _timeScale; }
			set { _timeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float frameTime) {
			deltaTime = frameTime * _timeScale;
			time += deltaTime;
			realtimeSinceStartup += frameTime;
		}

		internal static void Reset() {
			deltaTime = 0f;
			time = 0f;
			realtimeSinceStartup = 0f;
			_timeScale = 1f;
		}
	}
}
