/*
 * Public method that destroys the game object holding this component, not only the component
 * itself.
 */
using UnityEngine;

public class DFdestroy : MonoBehaviour 
{
	public void DoDestroy()
	{
		GameObject.Destroy(gameObject);
	}
}
