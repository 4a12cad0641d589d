using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends one group of a stage's enemies: Count objects from Prefabs in turn, the first Delay
/// seconds after the stage starts and then one every Interval seconds, each at a random point of
/// the spawn area. The launcher keeps track of them until each is back in the pool.
/// </summary>
public class Launcher : MonoBehaviour {
	public GameObject[] Prefabs;
	public int Count = 1;
	public float Delay;
	public float Interval = 1f;

	public Vector3 SpawnMin;
	public Vector3 SpawnMax;

	/// <summary>
	/// Given to each object as its TargetPosition. Left at zero, enemies that find their own way
	/// (missiles, planes, bosses, crates) are not touched.
	/// </summary>
	public Vector3 TargetMin;
	public Vector3 TargetMax;

	//planes
	public int StrafeRuns = 1;
	public float StrafePause = 1f;
	/// <summary>
	/// 1 or -1; 0 alternates the sides.
	/// </summary>
	public int StrafeSide;

	private List<TargetObject> _objects = new List<TargetObject>();
	private bool _launching;
	private bool _lost;
	private int _launched;
	private float _timeToNext;
	private int _nextSide = 1;

	public bool HasLost {
		get { return _lost; }
	}

	/// <summary>
	/// True once everything is launched and no launched object is still in play.
	/// </summary>
	public bool IsDone {
		get {
			if (_launching && _launched < LaunchCount) {
				return false;
			}
			_objects.RemoveAll(o => o == null || !o.IsInUse);
			return _objects.Count == 0;
		}
	}

	public bool HasBoss {
		get {
			foreach (TargetObject obj in _objects) {
				if (obj != null && obj.IsInUse && obj.IsBoss) {
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Seconds from the stage start to the last launch.
	/// </summary>
	public float LaunchTime {
		get { return Delay + Mathf.Max(LaunchCount - 1, 0) * Interval; }
	}

	private int LaunchCount {
		get { return (Prefabs == null || Prefabs.Length == 0) ? 0 : Count; }
	}

	public void StartLaunching() {
		_launching = true;
		_launched = 0;
		_timeToNext = Delay;
	}

	public void StopLaunching() {
		_launching = false;
	}

	public void Update() {
		if (!_launching) {
			return;
		}

		_timeToNext -= Time.deltaTime;
		while (_launched < LaunchCount && _timeToNext <= 0f) {
			Launch();
			_timeToNext += Interval;
		}
	}

	/// <summary>
	/// Stops tracking the object, e.g. a boss before it goes back to the pool.
	/// </summary>
	public void DestroyObject(TargetObject obj) {
		_objects.Remove(obj);
	}

	public void LoseStage() {
		_lost = true;
	}

	private void Launch() {
		GameObject prefab = Prefabs[_launched % Prefabs.Length];
		_launched++;

		GameObject go = ObjectPool.NewObject(prefab, RandomPoint(SpawnMin, SpawnMax), Quaternion.identity);

		TargetObject target = go.GetComponent<TargetObject>();
		if (target == null) {
			target = go.GetComponentInChildren<TargetObject>();
		}
		if (target != null) {
			// A missile with no building left removes itself while it is reset.
			if (!target.IsInUse) {
				return;
			}

			if (TargetMin != Vector3.zero || TargetMax != Vector3.zero) {
				target.TargetPosition = RandomPoint(TargetMin, TargetMax);
			}

			PlaneStrafe plane = target as PlaneStrafe;
			if (plane != null) {
				plane.Init(this, StrafeRuns, StrafePause, NextSide());
			} else {
				target.SetLauncher(this);
			}
			_objects.Add(target);
			return;
		}

		MiniMissile miniMissile = go.GetComponent<MiniMissile>();
		if (miniMissile != null) {
			Targetable building = RandomBuilding();
			if (building != null) {
				miniMissile.Init(building.transform.position);
			} else {
				Destroy(go);
			}
		}

		Beam beam = go.GetComponent<Beam>();
		if (beam != null) {
			Targetable building = RandomBuilding();
			if (building != null) {
				beam.Init(gameObject, building.transform.position);
			} else {
				Destroy(go);
			}
		}
	}

	private int NextSide() {
		if (StrafeSide != 0) {
			return StrafeSide;
		}
		int side = _nextSide;
		_nextSide = -_nextSide;
		return side;
	}

	private Targetable RandomBuilding() {
		List<Targetable> buildings = GameManager.instance.LevelManager.buildings;
		if (buildings == null || buildings.Count == 0) {
			return null;
		}
		return buildings[Random.Range(0, buildings.Count)];
	}

	private static Vector3 RandomPoint(Vector3 min, Vector3 max) {
		return new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), Random.Range(min.z, max.z));
	}
}
