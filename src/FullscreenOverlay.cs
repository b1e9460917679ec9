using UnityEngine;

namespace LORVINEX {
/// <summary>
/// Stretches the sprite to fill the camera view and keeps it on the camera.
/// </summary>
public class FullscreenOverlay : ALTBehaviour
{
	private SpriteRenderer sprRenderer = null;
	private float prevOrthoSize = 0f;
	private float prevScreenWidth = 0f;
	private Transform cam = null;
	private Vector3 camPos;
	private Vector3 camPosPrev;

	private Counter interval = new Counter(5f);

	// Use this for initialization
	void Start()
	{
		sprRenderer = GetComponent<SpriteRenderer>();
		interval.ForceReady();
		// camPos is still zero here, so the first placement is at the origin.
		UpdateOverlaySize();
	}

	// Update is called once per frame
	void Update ()
	{
		// The camera is found lazily. The first frame that finds it only records where the
		// overlay was placed, so the next frame moves it to the camera.
		if (cam == null) {
			if (Camera.main != null) {
				cam = Camera.main.transform;
				camPosPrev = camPos;
			}

			return;
		}

		camPos = cam.position; // cache
		if (camPosPrev != camPos || prevScreenWidth != Screen.width) {
			UpdateOverlaySize();
		}
	}

	void UpdateOverlaySize()
	{
		if (sprRenderer == null) return;
		if (Camera.main == null) return;

		// Rescale only when the orthographic size or screen width changes. A height change alone
		// is not detected.
		if (prevOrthoSize != Camera.main.orthographicSize
		    || prevScreenWidth != Screen.width) 
		{
			float spriteWidth = sprRenderer.sprite.bounds.size.x;
			float spriteHeight = sprRenderer.sprite.bounds.size.y;
			float orthWidth = Camera.main.orthographicSize * 2;
			float screenWidth = ((float)(Screen.width) / (float)(Screen.height)) * orthWidth;

			// Example: a 17.78 x 10 view with a 2 x 2 sprite gives a scale of 8.89 x 5.
			Vector3 s = new Vector3(screenWidth/spriteWidth, orthWidth/spriteHeight, 1);
			transform.localScale = s;

			prevOrthoSize = Camera.main.orthographicSize;
			prevScreenWidth = Screen.width;
		}

		camPosPrev = camPos;
		// The overlay also takes the camera's z.
		transform.position = camPos;
	}
}
}
