// Stand-in for Reign's MessageBoxResult (the button a player chose in a message box), written for this project.

namespace Reign {

	public enum MessageBoxResult {
		Yes,
		No
	}
}
