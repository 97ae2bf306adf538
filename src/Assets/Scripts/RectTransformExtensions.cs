using UnityEngine;

public static class RectTransformExtensions  {

	/* width and height of the rect in world units */
	public static Vector2 WorldSize(this RectTransform rect){
		Vector3[] corners = new Vector3[4];
		rect.GetWorldCorners (corners);
		return new Vector2 (corners [2].x - corners [0].x, corners [1].y - corners [0].y);
	}

	/* moves the transform to the centre of the rect and scales it to the rect's height */
	public static void PositionAndScaleToMatch(this RectTransform rect, Transform transform){
		Vector3[] corners = new Vector3[4];
		rect.GetWorldCorners (corners);
		transform.position = (corners [0] + corners [2]) / 2f;

		SpriteRenderer sprite = transform.GetComponent<SpriteRenderer> ();
		float height = sprite == null ? transform.localScale.y : sprite.bounds.size.y;
		transform.localScale = transform.localScale * ((corners [1].y - corners [0].y) / height);
	}
}
