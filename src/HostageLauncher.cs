/// <summary>
/// Sends supply crates; a crate that reaches the ground is saved and leaves the stage.
/// </summary>
public class HostageLauncher : Launcher {
	private int _saved;

	public int Saved {
		get { return _saved; }
	}

	public void SaveObject(TargetObject obj) {
		_saved++;
		DestroyObject(obj);
	}
}
