using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class Util {
	public static void SaveString(string key, string value) {
		PlayerPrefs.SetString(key, value);
	}

	public static string LoadString(string key) {
		string value = PlayerPrefs.GetString(key);
		return value ?? string.Empty;
	}

	/// <summary>
	/// Lower-case hex MD5 of the UTF-8 text, the form the server signs with.
	/// </summary>
	public static string Md5Sum(string input) {
		byte[] hash;
		using (MD5 md5 = MD5.Create()) {
			hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
		}

		StringBuilder sb = new StringBuilder(hash.Length * 2);
		foreach (byte b in hash) {
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}

	/// <summary>
	/// Splits width into count equal slots centred on 0 and returns the middle of each slot, left to
	/// right: width 45 and count 3 give -15, 0 and 15.
	/// </summary>
	public static float[] DistanceToPoints(float width, int count) {
		if (count <= 0) {
			return new float[0];
		}

		float[] points = new float[count];
		float slot = width / count;
		for (int i = 0; i < count; i++) {
			points[i] = -width / 2f + slot * (i + 0.5f);
		}
		return points;
	}
}
