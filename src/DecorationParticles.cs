/*
 * On Start, multiplies the height of each child particle system by CameraResizer.HeightRatio,
 * which CameraResizer sets in its Awake.
 */
using UnityEngine;

public class DecorationParticles : MonoBehaviour {

	// Use this for initialization
	void Start () {
		foreach (var particleSys in this.GetComponentsInChildren<ParticleSystem>())
		{
			var pos = particleSys.transform.position;
			pos.y *= CameraResizer.HeightRatio;
			particleSys.transform.position = pos;
		}
	}
}
