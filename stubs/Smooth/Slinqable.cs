// Replacement for Smooth.Slinq's Slinqable (the Slinq() entry points on lists, arrays and dictionaries), written for this project.
using System;
using System.Collections.Generic;

namespace Smooth.Slinq {

	public static class Slinqable {
		// Covers List<T> and arrays.
		public static Slinq<T> Slinq<T>(this IList<T> list) {
			if (list == null) {
				throw new ArgumentNullException("list");
			}
			return new Slinq<T>(list);
		}

		public static Slinq<KeyValuePair<K, T>> Slinq<K, T>(this Dictionary<K, T> dictionary) {
			if (dictionary == null) {
				throw new ArgumentNullException("dictionary");
			}
			return new Slinq<KeyValuePair<K, T>>(dictionary);
		}
	}
}
