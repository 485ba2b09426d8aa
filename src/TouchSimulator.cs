/*
 * Returns the frame's touches, and on desktop adds one simulated touch that follows the left mouse
 * button, with its phase and movement delta tracked across calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchSimulator : MonoBehaviour {

	/// <summary>
	/// Kept between calls so Moved and Ended deltas are measured from the previous position;
	/// cleared once the button is up so the next press starts fresh.
	/// </summary>
	private static TouchCreator lastFakeTouch;

	public static List<Touch> GetTouches(){
		List<Touch> touches = new List<Touch> ();
		touches.AddRange (Input.touches);

		if (SystemInfo.deviceType == DeviceType.Desktop) {
			if (lastFakeTouch == null)
				lastFakeTouch = new TouchCreator();

			// Down is tested before up and held, so a press frame reports Began with zero delta.
			if (Input.GetMouseButtonDown (0)) {
				lastFakeTouch.phase = TouchPhase.Began;
				lastFakeTouch.deltaPosition = new Vector2 (0f, 0f);
				lastFakeTouch.position = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
				lastFakeTouch.fingerId = 0;

			} else if (Input.GetMouseButtonUp (0)) {
				lastFakeTouch.phase = TouchPhase.Ended;
				Vector2 newPos = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
				lastFakeTouch.deltaPosition = newPos - lastFakeTouch.position;
				lastFakeTouch.position = newPos;
				lastFakeTouch.fingerId = 0;
			} else if (Input.GetMouseButton(0)) {
				lastFakeTouch.phase = TouchPhase.Moved;
				Vector2 newPos = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
				lastFakeTouch.deltaPosition = newPos - lastFakeTouch.position;
				lastFakeTouch.position = newPos;
				lastFakeTouch.fingerId = 0;
			} else {
				lastFakeTouch = null;
			}

			if (lastFakeTouch != null) {
				touches.Add (lastFakeTouch.Create ());
			}
		} else {
			touches = new List<Touch> (Input.touches);
		}

		return touches;
	}

}
