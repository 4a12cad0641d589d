/*
 * Replaces the scene's live background with a static sprite made from a captured texture. On start
 * it asks a BackgroundGrabber for a grab and gets the texture back through
 * ReplaceBackgroundWithSprite. That method fits the sprite to the main camera's view, hides the
 * listed background objects and turns off cameras drawn beneath the main one.
 */
using UnityEngine;
using System.Collections;
using diEvents;
using System.Collections.Generic;
using Smooth.Slinq;

public class BackgroundManager : MonoBehaviour {

	public GameObject[] BackgroundObjects;

	// Use this for initialization
	public void Start () {

		DoCapture ();
	}
	
	public void DoCapture () {
		BackgroundGrabber backgroundGrabber = GameObject.FindObjectOfType<BackgroundGrabber> ();
		backgroundGrabber.AskForBackgroundGrab ( ReplaceBackgroundWithSprite );
	}

	public void ReplaceBackgroundWithSprite ( Texture2D backgroundGrab ) {
		// Pixels-per-unit is the texture height over the view height (orthographicSize * 2). For
		// example, a 1080-pixel grab with size 5 gives 108, so the sprite exactly spans the view
		// vertically.
		Sprite generatedBackground = Sprite.Create( backgroundGrab, new Rect(0,0,backgroundGrab.width, backgroundGrab.height ), new Vector2(0.5f,0.5f), backgroundGrab.height / (Camera.main.orthographicSize * 2.0f) );
		generatedBackground.name = "GeneratedBG";
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		Vector3 posWithZAdjust = Camera.main.transform.position;
		// Keeps the camera's x and y but sets the world z to 50, centring the sprite on the view.
		posWithZAdjust.z = 50;
		sr.transform.position = posWithZAdjust;
		
		sr.sprite = generatedBackground;

		if ( BackgroundObjects != null ) {
			foreach (GameObject obj in BackgroundObjects) {
				obj.SetActive(false);
			}
		}
		
		Camera.main.clearFlags = CameraClearFlags.SolidColor;
		var cameras = FindObjectsOfType<Camera>().Slinq().OrderBy( (c)=>c.depth ).ToList();
		foreach (var cam in cameras) {
			// Lower-depth cameras drew the old background, which the sprite now replaces.
			if ( cam.depth < Camera.main.depth ) {
				cam.gameObject.SetActive( false );
			}
		}
	}

	IEnumerable CaptureBackground()
	{
		var cameras = FindObjectsOfType<Camera>().Slinq().OrderBy( (c)=>c.depth ).ToList();

		foreach (var cam in cameras) {
			cam.enabled = false;
		}

		Camera main = null;
		foreach (var cam in cameras) {
			// Only cameras below depth -1 render the capture, so the screenshot holds just the
			// background layers.
			if ( cam.depth < -1f ) {
				main = cam;
				cam.enabled = true;
			}
		}

		// ReadPixels needs a finished frame.
		yield return new WaitForEndOfFrame();

		Texture2D screenshot = new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24, false );
		screenshot.ReadPixels( new Rect( 0, 0, Screen.width, Screen.height ), 0, 0, false );
		screenshot.Apply();
		foreach (var cam in cameras) {
			if ( cam.depth >= -1f ) {
				cam.enabled = true;
			}
			else {
				cam.gameObject.SetActive( false );
			}
		}

		Sprite generatedBackground = Sprite.Create(screenshot, new Rect(0,0,screenshot.width, screenshot.height ), new Vector2(0.5f,0.5f), screenshot.height / (Camera.main.orthographicSize * 2.0f) );
		generatedBackground.name = "GeneratedBG";
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		Vector3 posWithZAdjust = Camera.main.transform.position;
		posWithZAdjust.z = 50;
		sr.transform.position = posWithZAdjust;
		
		sr.sprite = generatedBackground;

		if ( BackgroundObjects != null ) {
			foreach (GameObject obj in BackgroundObjects) {
				obj.SetActive(false);
			}
		}
		
		Camera.main.clearFlags = CameraClearFlags.SolidColor;
		
	}

}
