// Stand-in for the Unity engine's rendering types (UnityEngine): renderers, materials, textures, sprites and particle systems keep their state; PNG encoding is real, written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine {
	public class Material : Object {
		[SerializeField]
		Vector2 _mainTextureOffset;
		readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

		public Vector2 mainTextureOffset {
			get { return _mainTextureOffset; }
			set { _mainTextureOffset = value; }
		}

		public void SetColor(string propertyName, Color color) {
			_colors[propertyName] = color;
		}

		internal Material Copy() {
			var m = new Material { name = name, _mainTextureOffset = _mainTextureOffset };
			foreach (var pair in _colors) {
				m._colors[pair.Key] = pair.Value;
			}
			return m;
		}
	}

	public class Renderer : Component {
		[SerializeField]
		bool _enabled = true;
		[SerializeField]
		Material _sharedMaterial;
		Material _material;

		public bool enabled {
			get { return _enabled; }
			set { _enabled = value; }
		}

		// Each renderer gets its own copy of the shared material on first use.
		public Material material {
			get {
				if (_material == null) {
					_material = _sharedMaterial != null ? _sharedMaterial.Copy() : new Material { name = "Default-Material" };
				}
				return _material;
			}
			set {
				_sharedMaterial = value;
				_material = value;
			}
		}
	}

	public sealed class MeshRenderer : Renderer {
	}

	public sealed class SpriteRenderer : Renderer {
		[SerializeField]
		Sprite _sprite;

		public Sprite sprite {
			get { return _sprite; }
			set { _sprite = value; }
		}
	}

	public sealed class LineRenderer : Renderer {
		[SerializeField]
		List<Vector3> _positions = new List<Vector3>();
		[SerializeField]
		Color _startColor = Color.white;
		[SerializeField]
		Color _endColor = Color.white;
		[SerializeField]
		float _startWidth = 1f;
		[SerializeField]
		float _endWidth = 1f;

		public void SetPosition(int index, Vector3 position) {
			// The list grows to fit any index. Unity's SetPosition reports an error for an index
			// beyond the position count and changes nothing.
			while (_positions.Count <= index) {
				_positions.Add(Vector3.zero);
			}
			_positions[index] = position;
		}

		public void SetColors(Color start, Color end) {
			_startColor = start;
			_endColor = end;
		}

		public void SetWidth(float start, float end) {
			_startWidth = start;
			_endWidth = end;
		}
	}

	public enum TextureFormat {
		RGB24 = 3,
		ARGB32 = 5
	}

	public class Texture : Object {
		public virtual int width {
			get { return 0; }
		}

		public virtual int height {
			get { return 0; }
		}
	}

	public sealed class Texture2D : Texture {
		readonly int _width;
		readonly int _height;
		readonly TextureFormat _format;
		readonly Color32[] _pixels;

		/// <summary>
		/// mipmap is ignored here and no mip levels exist, whereas Unity builds a mip chain when it
		/// is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			_width = width;
			_height = height;
			_format = format;
			_pixels = new Color32[width * height];
		}

		public override int width {
			get { return _width; }
		}

		public override int height {
			get { return _height; }
		}

		// The screen is blank here: the read area becomes opaque black.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) {
			for (int y = 0; y < (int)source.height; y++) {
				for (int x = 0; x < (int)source.width; x++) {
					int tx = destX + x, ty = destY + y;
					if (tx >= 0 && ty >= 0 && tx < _width && ty < _height) {
						_pixels[ty * _width + tx] = new Color32(0, 0, 0, 255);
					}
				}
			}
		}

		/// <summary>
		/// Empty here, where Unity uploads the pixels to the GPU. EncodeToPNG reads _pixels
		/// directly, so it sees every change without this call.
		/// </summary>
		public void Apply() {
		}

		public byte[] EncodeToPNG() {
			return Png.Encode(_width, _height, _format != TextureFormat.RGB24, _pixels);
		}
	}

	// PNG writer: 8-bit truecolour (with or without alpha), rows bottom-up in memory, written top-down.
	static class Png {
		static uint[] _crcTable;

		internal static byte[] Encode(int width, int height, bool alpha, Color32[] pixels) {
			int channels = alpha ? 4 : 3;
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) {
					Color32 c = pixels[y * width + x];
					raw.WriteByte(c.r);
					raw.WriteByte(c.g);
					raw.WriteByte(c.b);
					if (alpha) {
						raw.WriteByte(c.a);
					}
				}
			}
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) {
				raw.Position = 0;
				raw.CopyTo(z);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			WriteUInt(header, 0, (uint)width);
			WriteUInt(header, 4, (uint)height);
			header[8] = 8;
			header[9] = (byte)(alpha ? 6 : 2);
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteUInt(byte[] buffer, int offset, uint value) {
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static void Chunk(Stream output, string type, byte[] data) {
			var head = new byte[8];
			WriteUInt(head, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			output.Write(head, 0, 8);
			output.Write(data, 0, data.Length);
			uint crc = Crc(Crc(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
			var tail = new byte[4];
			WriteUInt(tail, 0, crc);
			output.Write(tail, 0, 4);
		}

		static uint Crc(uint crc, byte[] data, int offset, int count) {
			if (_crcTable == null) {
				var table = new uint[256];
				for (uint n = 0; n < 256; n++) {
					uint c = n;
					for (int k = 0; k < 8; k++) {
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					}
					table[n] = c;
				}
				_crcTable = table;
			}
			for (int i = offset; i < offset + count; i++) {
				crc = _crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			}
			return crc;
		}
	}

	public sealed class Sprite : Object {
		Texture2D _texture;
		Rect _rect;
		Vector2 _pivot;
		float _pixelsPerUnit;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			return new Sprite { _texture = texture, _rect = rect, _pivot = pivot, _pixelsPerUnit = pixelsPerUnit };
		}
	}

	public sealed class ParticleSystem : Component {
		[SerializeField]
		bool _playOnAwake = true;
		[SerializeField]
		bool _loop = true;
		[SerializeField]
		float _duration = 5f;
		[SerializeField]
		float _startLifetime = 5f;
		[SerializeField]
		float _startRotation;
		bool _playing;
		float _playStart;
		float _emissionEnd = float.NegativeInfinity;

		public bool loop {
			get { return _loop; }
			set {
				if (_loop && !value && isPlaying && _duration > 0f) {
					// The running cycle is finished before the emission ends.
					_playStart += (float)Math.Floor((Time.time - _playStart) / _duration) * _duration;
				}
				_loop = value;
			}
		}

		public float startLifetime {
			get { return _startLifetime; }
			set { _startLifetime = value; }
		}

		public float startRotation {
			get { return _startRotation; }
			set { _startRotation = value; }
		}

		public bool isPlaying {
			get {
				if (_playing && !_loop && Time.time >= _playStart + _duration) {
					_playing = false;
					_emissionEnd = _playStart + _duration;
				}
				return _playing;
			}
		}

		public void Play() {
			_playing = true;
			_playStart = Time.time;
		}

		public void Stop() {
			if (isPlaying) {
				_playing = false;
				_emissionEnd = Time.time;
			}
		}

		// Alive while emitting, and afterwards while the last particles live.
		public bool IsAlive(bool withChildren) {
			// withChildren is ignored, whereas Unity also checks child particle systems when it is
			// true.
			return isPlaying || Time.time < _emissionEnd + _startLifetime;
		}

		public void Clear() {
			if (!isPlaying) {
				_emissionEnd = float.NegativeInfinity;
			}
		}

		internal override void EngineEnable() {
			if (_playOnAwake) {
				Play();
			}
		}

		internal override void EngineDisable() {
			_playing = false;
			_emissionEnd = float.NegativeInfinity;
		}
	}
}
