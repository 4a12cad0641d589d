// Replacement for Smooth.Algebraics' Option<T> (a value or none), written for this project.

namespace Smooth.Algebraics {

	// A default(Option<T>) is none.
	public struct Option<T> {
		private readonly bool _hasValue;
		private readonly T _value;

		internal Option(T value) {
			_hasValue = true;
			_value = value;
		}

		public bool isNone {
			get { return !_hasValue; }
		}

		// default(T) when none.
		public T value {
			get { return _value; }
		}
	}
}
