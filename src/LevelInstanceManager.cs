using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One level's layout: its GameStage children in order, and the end talk as its own Talk
/// components.
/// </summary>
public class LevelInstanceManager : MonoBehaviour {
	public float EndTalkDelay;

	private int _currentIndex;
	private GameStage _currentStage;

	public GameStage[] stages {
		get;
		private set;
	}

	public void Init() {
		stages = GetComponentsInChildren<GameStage>();
		_currentIndex = 0;
		_currentStage = null;
	}

	public int StageCount() {
		return stages.Length;
	}

	public GameStage GetStage(int index) {
		_currentIndex = index;
		_currentStage = stages[index];
		return _currentStage;
	}

	public List<Talk> GetEndTalk() {
		return GetComponents<Talk>().OrderBy(t => t.Order).ToList();
	}

	/// <summary>
	/// The fraction of the level reached: the stages done, plus the boss health taken while the
	/// current stage has a boss up.
	/// </summary>
	public float Completion {
		get {
			if (stages == null || stages.Length == 0) {
				return 0f;
			}
			float part = 0f;
			GameplayGUI gui = GameManager.instance.GameplayGUI;
			if (_currentStage != null && _currentStage.HasBoss && gui != null && gui.IsBossHealthShown()) {
				part = Mathf.Clamp01(gui.GetBossCompletion());
			}
			return (_currentIndex + part) / stages.Length;
		}
	}
}
