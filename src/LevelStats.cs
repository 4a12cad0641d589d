/*
 * Holds one run's results; Level.PrepareForPlay creates a new instance for each run, dropping the
 * previous values.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class LevelStats {

	public LevelStats() {
	}

	public ObscuredInt Points { get; set; }

	public ObscuredInt Accuracy { get; set; }

	public ObscuredInt Buildings { get; set; }

	public float Completion { get; set; }

	public int StageReached { get; set; }

	public int LevelMoney { get; set; }

	public int MissilesFired { get; set; }
}
