using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One stage of a level: its Launcher children send the enemies, its Talk components are the
/// intro talk. The stage runs until every launcher has launched everything and all of it is gone.
/// </summary>
public class GameStage : MonoBehaviour {
	private Launcher[] _launchers;
	private bool _running;

	public bool isRunning {
		get {
			if (!_running) {
				return false;
			}
			foreach (Launcher launcher in _launchers) {
				if (!launcher.IsDone) {
					return true;
				}
			}
			return false;
		}
	}

	public bool HasLost {
		get {
			return _launchers != null && _launchers.Any(l => l.HasLost);
		}
	}

	public bool HasBoss {
		get {
			return _launchers != null && _launchers.Any(l => l.HasBoss);
		}
	}

	public void startStage() {
		_launchers = GetComponentsInChildren<Launcher>();
		foreach (Launcher launcher in _launchers) {
			launcher.StartLaunching();
		}
		_running = true;
	}

	public void StopStage() {
		if (_launchers != null) {
			foreach (Launcher launcher in _launchers) {
				launcher.StopLaunching();
			}
		}
		_running = false;
	}

	public List<Talk> GetIntroTalk() {
		return GetComponents<Talk>().OrderBy(t => t.Order).ToList();
	}

	/// <summary>
	/// The money object crosses the top of the screen from left to right, halfway through the
	/// stage's launches.
	/// </summary>
	public void AddMoneyLauncher(GameObject moneyObjectPrefab) {
		if (moneyObjectPrefab == null) {
			return;
		}

		float stageTime = 0f;
		foreach (Launcher other in GetComponentsInChildren<Launcher>()) {
			stageTime = Mathf.Max(stageTime, other.LaunchTime);
		}

		GameObject holder = new GameObject("MoneyLauncher");
		holder.transform.parent = transform;
		Launcher launcher = holder.AddComponent<Launcher>();
		launcher.Prefabs = new GameObject[] { moneyObjectPrefab };
		launcher.Count = 1;
		launcher.Delay = stageTime / 2f;

		float y = CameraResizer.TopEdge * 0.75f;
		launcher.SpawnMin = new Vector3(-35f, y, 0f);
		launcher.SpawnMax = launcher.SpawnMin;
		launcher.TargetMin = new Vector3(40f, y, 0f);
		launcher.TargetMax = launcher.TargetMin;
	}
}
