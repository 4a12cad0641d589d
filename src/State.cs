/*
 * Base for owned components: OwnerDestroyed sets _ownerDestroyed, then calls the OnOwnerDestroyed
 * hook.
 */
using UnityEngine;

public class State : MonoBehaviour
{
	protected bool _ownerDestroyed;

	public virtual void TakeDamage(Vector3 point) {}

	public void OwnerDestroyed()
	{
		_ownerDestroyed = true;
		OnOwnerDestroyed();
	}

	protected virtual void OnOwnerDestroyed() {}
}
