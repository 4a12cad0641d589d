// Replacement for CodeStage.AntiCheat's ObscuredFloat (a float kept masked in memory), written for this project.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes {

	public struct ObscuredFloat {
		// The float's bits are masked; key 0 (a default(ObscuredFloat)) leaves the bits of 0f.
		private readonly int _key;
		private readonly int _masked;

		private ObscuredFloat(float value) {
			_key = Random.Shared.Next(1, int.MaxValue);
			_masked = BitConverter.SingleToInt32Bits(value) ^ _key;
		}

		public static implicit operator ObscuredFloat(float value) {
			return new ObscuredFloat(value);
		}

		public static implicit operator float(ObscuredFloat obscured) {
			return BitConverter.Int32BitsToSingle(obscured._masked ^ obscured._key);
		}
	}
}
