using UnityEngine;

/// <summary>
/// Base of everything the player can shoot: health, the points and money a kill gives, and the
/// hit and kill sequence. The pool hooks are passed on to the Do* methods of the subclasses.
/// </summary>
public abstract class TargetObject : PoolObject {
	public float health;
	public int Points;
	public int Money;

	protected bool _destroyed;
	protected Launcher _launcher;
	protected Vector3 _targetPos;

	public float HealthOriginal {
		get;
		set;
	}

	/// <summary>
	/// A kill still happens, but it is worth no points.
	/// </summary>
	public bool NoPoints {
		get;
		set;
	}

	public bool Destroyed {
		get { return _destroyed; }
	}

	public virtual bool IsBoss {
		get { return false; }
	}

	public virtual bool IsEnemy {
		get { return true; }
	}

	public virtual Vector3 TargetPosition {
		get { return _targetPos; }
		set { _targetPos = value; }
	}

	public void SetLauncher(Launcher launcher) {
		_launcher = launcher;
	}

	/// <summary>
	/// The pool hands out fresh objects: health comes back to the prefab value before the subclass
	/// resets, so subclasses may read health there.
	/// </summary>
	public override void PoolInit() {
		HealthOriginal = health;
		DoPoolInit();
	}

	public override void PoolResetAndStart() {
		health = HealthOriginal;
		_destroyed = false;
		NoPoints = false;
		// The launcher that spawns it sets this again after the reset.
		_launcher = null;
		DoPoolResetAndStart();
	}

	public override void PoolUpdate() {
		DoUpdate();
	}

	protected virtual void DoPoolInit() {
	}

	protected virtual void DoPoolResetAndStart() {
	}

	protected virtual void DoUpdate() {
	}

	public bool IsImmune() {
		return _destroyed;
	}

	/// <summary>
	/// Only a hit that kills fills in Killed, Points and Money; a dead target takes no more hits.
	/// </summary>
	public HitResult TakeDamage(float damage, Vector3 point) {
		HitResult result = new HitResult(transform.position, 0, 0);
		if (_destroyed) {
			return result;
		}

		BeforeTakeDamage(ref damage, point);
		health -= damage;
		OnTakeDamage(damage, point);
		foreach (State state in GetComponentsInChildren<State>()) {
			state.TakeDamage(point);
		}

		if (health <= 0f) {
			result.Killed = true;
			result.Points = NoPoints ? 0 : Points;
			result.Money = Money;
			Kill(true);
		}
		return result;
	}

	protected virtual void BeforeTakeDamage(ref float damage, Vector3 point) {
	}

	protected virtual void OnTakeDamage(float damage, Vector3 point) {
	}

	public void DoKill(bool playerKill) {
		if (!_destroyed) {
			Kill(playerKill);
		}
	}

	public abstract void OnKill(bool playerKill);

	/// <summary>
	/// Removes the object without the kill sequence, e.g. when it leaves the screen.
	/// </summary>
	public void DoDestroy() {
		if (_launcher != null) {
			_launcher.DestroyObject(this);
		}
		SendBackToPool();
	}

	private void Kill(bool playerKill) {
		_destroyed = true;
		// The states hear first, because OnKill may send the object back to the pool at once.
		foreach (State state in GetComponentsInChildren<State>()) {
			state.OwnerDestroyed();
		}
		OnKill(playerKill);
	}
}
