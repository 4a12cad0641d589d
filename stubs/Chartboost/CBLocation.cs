// Stand-in for Chartboost's CBLocation (a named place in the game where an ad may show), written for this project.

namespace ChartboostSDK {

	public class CBLocation {
		private static readonly CBLocation _default = new CBLocation("Default");

		private readonly string _name;

		private CBLocation(string name) {
			_name = name;
		}

		public static CBLocation Default {
			get { return _default; }
		}

		public override string ToString() {
			return _name;
		}
	}
}
