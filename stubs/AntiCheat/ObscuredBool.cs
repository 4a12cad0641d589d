// Replacement for CodeStage.AntiCheat's ObscuredBool (a bool kept masked in memory), written for this project.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes {

	public struct ObscuredBool {
		// Key 0 (a default(ObscuredBool)) leaves 0 unmasked, so it reads as false.
		private readonly int _key;
		private readonly int _masked;

		private ObscuredBool(bool value) {
			_key = Random.Shared.Next(1, int.MaxValue);
			_masked = (value ? 1 : 0) ^ _key;
		}

		public static implicit operator ObscuredBool(bool value) {
			return new ObscuredBool(value);
		}

		public static implicit operator bool(ObscuredBool obscured) {
			return (obscured._masked ^ obscured._key) != 0;
		}
	}
}
