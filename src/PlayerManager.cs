/*
 * Turns touches into shots. Update ignores input and drops any hold while the game is stopped,
 * paused, starting a stage or showing a dialog. A touch that begins with no GUI hot control starts
 * a hold. Holding still or moving for 0.4 s fires a nuke, and a release before 0.3 s fires a
 * missile. The missile goes from the nearest silo able to fire, toward where a ray through the
 * touch meets the wall collider.
 */
using UnityEngine;
using Smooth.Slinq;
using Smooth.Algebraics;
using Smooth.Delegates;

public class PlayerManager : MonoBehaviour {

	public GameObject errorMarker;
	public Collider wall;

	public AudioClip notReadySound;
	
	private dfGUIManager _interface;

	private float _touchHold;
	private bool _holding;

	// Use this for initialization
	public void Start () {
		_interface = GameManager.instance.GameplayGUI.GetComponent<dfGUIManager>();
	}

	// Update is called once per frame
	public void Update () {
		if(GameManager.instance.Playing == false || GameManager.instance.LevelManager.Paused || GameManager.instance.LevelManager.isStartingStage || GameManager.instance.LevelManager.ShowingDialog) {
			_holding = false;
			return;
		}
		
		if(_holding && Input.touchCount > 0) {
			if(Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved) {
				_touchHold += Time.deltaTime;
				if(_touchHold >= 0.4f) {
					GameManager.instance.FireNuke();
					_holding = false;
				}
			}
		}
		
		// A release between 0.3 and 0.4 s fires nothing, and the hold ends either way.
		if(_holding && Input.touchCount > 0) {
			if(Input.GetTouch(0).phase == TouchPhase.Ended) {
				if(_touchHold < 0.3f) {
					FireMissile();
				}
				_holding = false;
				return;
			}
		}

		if(Input.touchCount > 0) {
			if( Input.GetTouch(0).phase == TouchPhase.Began && GUIUtility.hotControl == 0) {
				_touchHold = 0;
				_holding = true;
				return;
			}
		}
	}

	private void FireMissile() {
		// Taps on an interactive GUI control are left to the GUI and fire nothing.
		dfControl controlUnderCursor = _interface.HitTest(Input.mousePosition);
		if (controlUnderCursor != null && controlUnderCursor.IsInteractive)
		{
			return;
		}
		
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);

		//find the wall intersection point
		Option<RaycastHit> option = Slinqable.Slinq(Physics.RaycastAll(ray))
			.Where(c => c.collider == wall)
			.FirstOrNone();

		if (option.isNone) {
			return;
		}
		RaycastHit hitPoint = option.value;

		//get a silo that can fire
		Silo firingSilo = getClosestSilo(hitPoint.point);
		
		// If no silo can fire, an error marker is placed 5 units toward the camera side of the hit
		// point.
		if(firingSilo == null) {
			ObjectPool.NewObject(errorMarker, hitPoint.point - Vector3.forward*5.0f, errorMarker.transform.rotation);
			return;
		}

		firingSilo.shootAt(hitPoint.point);
		Levels.Current.Stats.MissilesFired += 1;
	}

	/// <summary>
	/// Compares squared distances, which give the same order as distances without a square root.
	/// Returns null when no silo can fire.
	/// </summary>
	private Silo getClosestSilo(Vector3 point) {
		return Slinqable.Slinq(GameManager.instance.LevelManager.silos)
			.Where(s => s.canFire)
			.OrderBy(s => (s.transform.position - point).sqrMagnitude)
			.FirstOrDefault();
	}

}
