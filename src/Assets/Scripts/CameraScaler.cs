/*
 * Each frame, fits an orthographic camera so that all of a RectTransform's world rectangle stays
 * visible, and moves the camera onto the rect's position.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraScaler : MonoBehaviour {

	public RectTransform rectToBeVisible;
	
	public Vector3[] corners;
	
	Camera cam;
	
	void Start(){
		corners = new Vector3[4];
		cam = GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
		rectToBeVisible.GetWorldCorners (corners);
		float width = corners [2].x - corners [0].x;
		float height = corners [1].y - corners [0].y;
		float ratio = cam.aspect;

		// A rect narrower than the screen aspect is limited by its height; e.g. a 4×4 rect at
		// aspect 1.5 gives size 2, while an 8×2 rect gives 8/1.5/2 ≈ 2.67.
		if (width / height < ratio)
			cam.orthographicSize = height * 0.5f;
		else
			cam.orthographicSize = width / ratio * 0.5f;

		cam.transform.position = cam.transform.position.TakeXYOnly (rectToBeVisible.position);
	
	}
}
