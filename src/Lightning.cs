/*
 * At a random interval between the two bounds, moves the material's texture offset up by 0.125 and
 * wraps to zero at 1, cycling through eight frames.
 */
using UnityEngine;

public class Lightning : MonoBehaviour {
	
	public float mfMinInterval;
	public float mfMaxInterval;
	
	private Vector2 mvOffset = new Vector2(0f,0.125f);
	
	private float _mfTimer = 0f;
	
	// Update is called once per frame
	void Update () {
		_mfTimer -= Time.deltaTime;
		if(_mfTimer <= 0f)
		{
			_mfTimer = Random.Range(mfMinInterval,mfMaxInterval);
			
			renderer.material.mainTextureOffset += mvOffset; 
			if(renderer.material.mainTextureOffset.y >= 1f)
				renderer.material.mainTextureOffset = Vector2.zero;
			
		}
	
	}
}
