// Replacement for CodeStage.AntiCheat's ObscuredString (a string kept masked in memory), written for this project.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes {

	// A null string converts to a null ObscuredString and back; == and != compare the plain text.
	public sealed class ObscuredString {
		private readonly char _key;
		private readonly char[] _masked;

		private ObscuredString(string value) {
			_key = (char)Random.Shared.Next(1, char.MaxValue + 1);
			_masked = new char[value.Length];
			for (int i = 0; i < value.Length; i++) {
				_masked[i] = (char)(value[i] ^ _key);
			}
		}

		private string Value {
			get {
				char[] plain = new char[_masked.Length];
				for (int i = 0; i < _masked.Length; i++) {
					plain[i] = (char)(_masked[i] ^ _key);
				}
				return new string(plain);
			}
		}

		public static implicit operator ObscuredString(string value) {
			if (value == null) {
				return null;
			}
			return new ObscuredString(value);
		}

		public static implicit operator string(ObscuredString obscured) {
			if (ReferenceEquals(obscured, null)) {
				return null;
			}
			return obscured.Value;
		}

		public static bool operator ==(ObscuredString a, ObscuredString b) {
			return string.Equals((string)a, (string)b, StringComparison.Ordinal);
		}

		public static bool operator !=(ObscuredString a, ObscuredString b) {
			return !(a == b);
		}

		public override bool Equals(object obj) {
			ObscuredString other = obj as ObscuredString;
			return !ReferenceEquals(other, null) && this == other;
		}

		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public override string ToString() {
			return Value;
		}
	}
}
