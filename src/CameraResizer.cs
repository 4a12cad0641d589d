using UnityEngine;


public class CameraResizer : MonoBehaviour
{
	public static float HeightRatio;
	float _standardAspect = 1.333333f;

	public static float TopEdge = 0;
	
	void Awake()
	{
		Camera oCamera = GetComponent<Camera>();
		
		Vector3 childPos = oCamera.transform.position;
		childPos.y -= oCamera.orthographicSize;
		
		float verticalSize = _standardAspect / oCamera.aspect;
		
		oCamera.orthographicSize *= verticalSize;
		
		Vector3 parentPos = childPos;
		parentPos.y += oCamera.orthographicSize;
		oCamera.transform.position = parentPos;
		
		TopEdge = parentPos.y + oCamera.orthographicSize;
		
		HeightRatio = TopEdge/32f;
	}
}
