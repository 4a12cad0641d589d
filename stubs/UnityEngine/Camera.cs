// Stand-in for the Unity engine's Camera and Screen (UnityEngine): orthographic projection onto the host's screen, written for this project.
using System.Linq;

namespace UnityEngine {
	public enum CameraClearFlags {
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public static class Screen {
		public static int width {
			get { return Host.ScreenWidth; }
		}

		public static int height {
			get { return Host.ScreenHeight; }
		}
	}

	public sealed class Camera : Behaviour {
		/// <summary>
		/// Fixed at Unity's default near plane of 0.3. In Unity the ray origin follows the camera's
		/// nearClipPlane, which can be set.
		/// </summary>
		const float NearClip = 0.3f;
		[SerializeField]
		bool _orthographic = true;
		[SerializeField]
		float _orthographicSize = 5f;
		[SerializeField]
		float _depth;
		[SerializeField]
		CameraClearFlags _clearFlags = CameraClearFlags.Skybox;

		public static Camera main {
			get {
				return Engine.FindObjects(typeof(Camera)).Cast<Camera>()
					.FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));
			}
		}

		// Stored only: the projection here is always orthographic.
		public bool orthographic {
			get { return _orthographic; }
			set { _orthographic = value; }
		}

		public float orthographicSize {
			get { return _orthographicSize; }
			set { _orthographicSize = value; }
		}

		public float depth {
			get { return _depth; }
			set { _depth = value; }
		}

		public CameraClearFlags clearFlags {
			get { return _clearFlags; }
			set { _clearFlags = value; }
		}

		public float aspect {
			get { return (float)Screen.width / Screen.height; }
		}

		public int pixelWidth {
			get { return Screen.width; }
		}

		public int pixelHeight {
			get { return Screen.height; }
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Transform t = transform;
			Quaternion rot = t.rotation;
			Vector3 d = position - t.position;
			float vx = Vector3.Dot(d, rot * Vector3.right) / (_orthographicSize * aspect);
			float vy = Vector3.Dot(d, rot * Vector3.up) / _orthographicSize;
			return new Vector3((vx + 1f) * 0.5f * Screen.width, (vy + 1f) * 0.5f * Screen.height, Vector3.Dot(d, rot * Vector3.forward));
		}

		public Ray ScreenPointToRay(Vector3 position) {
			Transform t = transform;
			Quaternion rot = t.rotation;
			float vx = position.x / Screen.width * 2f - 1f;
			float vy = position.y / Screen.height * 2f - 1f;
			Vector3 origin = t.position + rot * Vector3.right * (vx * _orthographicSize * aspect)
				+ rot * Vector3.up * (vy * _orthographicSize) + rot * Vector3.forward * NearClip;
			return new Ray(origin, rot * Vector3.forward);
		}
	}
}
