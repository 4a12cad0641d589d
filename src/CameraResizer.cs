/*
 * Scales an orthographic camera so it shows the same width as a 4:3 view on any aspect, keeping
 * its bottom edge fixed; at 16:9 the size drops by 0.75. It publishes the new top edge and that
 * edge divided by 32.
 */
using UnityEngine;


public class CameraResizer : MonoBehaviour
{
	public static float HeightRatio;
	float _standardAspect = 1.333333f;

	public static float TopEdge = 0;
	
	void Awake()
	{
		Camera oCamera = GetComponent<Camera>();
		
		Vector3 bottomEdge = oCamera.transform.position;
		bottomEdge.y -= oCamera.orthographicSize;
		
		float sizeScale = _standardAspect / oCamera.aspect;
		
		oCamera.orthographicSize *= sizeScale;
		
		Vector3 newPosition = bottomEdge;
		newPosition.y += oCamera.orthographicSize;
		oCamera.transform.position = newPosition;
		
		TopEdge = newPosition.y + oCamera.orthographicSize;
		
		HeightRatio = TopEdge/32f;
	}
}
