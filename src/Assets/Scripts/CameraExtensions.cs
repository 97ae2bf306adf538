using UnityEngine;

public static class CameraExtensions {

	/* Return the amout of screen pixels per 1 world unit */
	public static float PixelPerWorldUnit (this Camera camera)
	{
		Vector3 center = camera.ScreenToWorldPoint (Vector3.zero).SetZ (0);
		Vector3 worldPoint = center.addX (1);
		
		Vector3 point2 = camera.WorldToScreenPoint (worldPoint);
		
		// The screen origin maps back to x=0, so point2.x alone is the pixels per world unit.
		return point2.x;
	}
}
