// Replacement for CodeStage.AntiCheat's ObscuredInt (an int kept masked in memory), written for this project.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes {

	public struct ObscuredInt {
		// Key 0 (a default(ObscuredInt)) leaves the value unmasked, so it reads as 0.
		private readonly int _key;
		private readonly int _masked;

		private ObscuredInt(int value) {
			_key = Random.Shared.Next(1, int.MaxValue);
			_masked = value ^ _key;
		}

		private int Value {
			get { return _masked ^ _key; }
		}

		public static implicit operator ObscuredInt(int value) {
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt obscured) {
			return obscured.Value;
		}

		// Save keys and save data are built from this text, so it is the plain number.
		public override string ToString() {
			return Value.ToString();
		}

		public string ToString(string format, IFormatProvider provider) {
			return Value.ToString(format, provider);
		}
	}
}
