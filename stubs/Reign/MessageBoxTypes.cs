// Stand-in for Reign's MessageBoxTypes (the kinds of message box), written for this project.

namespace Reign {

	public enum MessageBoxTypes {
		YesNo
	}
}
