/*
 * A dfScrollPanel that scrolls by dragging. On hover or press it records the pointer and the
 * scroll position. Once a touch, or a mouse drag with the button held, moves more than 5 pixels
 * from that point, the scroll position becomes the recorded one plus the drag, converted from
 * camera pixels to GUI screen units.
 */
using UnityEngine;

[System.Serializable]
// runs in the editor as well
[ExecuteInEditMode]
public class CustomScrollPanel : dfScrollPanel {

	protected Vector2 m_touchStartPosition 	= Vector2.zero;     
	protected Vector2 m_scrollStartPosition 	= Vector2.zero;

	protected internal override void OnMouseEnter(dfMouseEventArgs args)
	{
		base.OnMouseEnter(args);
		m_touchStartPosition	= args.Position;
		m_scrollStartPosition	= ScrollPosition;
	}

	protected internal override void OnMouseDown(dfMouseEventArgs args)
	{
		base.OnMouseDown(args);
		
		m_touchStartPosition	= args.Position;
		m_scrollStartPosition	= ScrollPosition;
		
	}
	
	
	protected internal override void OnMouseMove(dfMouseEventArgs args)
	{
		// Within 5 pixels the event passes to the base class untouched, so taps still reach the
		// controls. Events already used are skipped.
		if((args is dfTouchEventArgs || this.isMouseDown)&& !args.Used && (args.Position-this.m_touchStartPosition).magnitude>5f)
		{

			Vector2 touchDeltaPosition 	= args.Position - m_touchStartPosition;
			dfGUIManager manager 			= GetManager();
			
			Vector2 screenSize			= manager.GetScreenSize();
			Camera mainCamera			= Camera.main;
			if (mainCamera == null)
			{
				Debug.LogWarning("No MainCamera could be found. This could cause issues with scrolling.");
				mainCamera = manager.RenderCamera;
			}
			// With a 960-pixel-wide camera and a GUI width of 480, a 100-pixel drag scrolls 50
			// units.
			touchDeltaPosition.x 			= screenSize.x * (touchDeltaPosition.x / mainCamera.pixelWidth);
			touchDeltaPosition.y 			= screenSize.y * (touchDeltaPosition.y / mainCamera.pixelHeight);

			Vector2 lastPosition			= ScrollPosition;
			ScrollPosition					= m_scrollStartPosition + touchDeltaPosition;
			// Momentum is set to the step this single move applied.
			this.scrollMomentum 				= ScrollPosition - lastPosition;
			
			args.Use();

		}
		base.OnMouseMove(args);
	}

}
