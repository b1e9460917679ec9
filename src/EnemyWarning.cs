/*
 * Shows a warning sprite held at the right edge of the view. Start plays the warning sound once
 * through the audio manager. Update pulses the scale between 1 and scaleTweenSize. LateUpdate
 * re-places the sprite after each frame's camera movement, and Destroy removes the whole
 * GameObject.
 */
using UnityEngine;

namespace LORVINEX
{
	public class EnemyWarning : ALTBehaviour
	{
		public AudioClip sfxWarning = null;

		// scale tween
		private bool scaleDown = false;
		public float scaleTweenSize = 1.5f;
		public float scaleTweenDelta = 0.1f;
		
		// Use this for initialization
		void Start ()
		{
			if (sfxWarning != null && GetAudioMgr() != null) {
				GetAudioMgr().PlaySFX(sfxWarning);
			}
		}
		
		// Update is called once per frame
		void Update ()
		{		
			PingPongScale();
		}
		
		void LateUpdate()
		{
			SpriteRenderer r = GetComponent<SpriteRenderer>();
			if (r == null) return;
			
			float spriteWidth = r.sprite.bounds.size.x;
			float orthWidth = Camera.main.orthographicSize * 2;
			// Visible world width is aspect times ortho height; for example, a 16:9 screen with
			// orthographicSize 5 gives 10 × 16/9 ≈ 17.8 units.
			float screenWidth = ((float)(Screen.width) / (float)(Screen.height)) * orthWidth;
			
			// Camera x plus half the view width minus half the sprite width puts the sprite's
			// right edge on the view's right edge, at its own height.
			transform.position = new Vector3(Camera.main.transform.position.x + screenWidth/2 - spriteWidth/2, transform.position.y);
		}

		void PingPongScale()
		{
			if (scaleDown == false) {			
				transform.localScale = new Vector3(transform.localScale.x + scaleTweenDelta, transform.localScale.y + scaleTweenDelta, 0);
				// The scale changes by scaleTweenDelta each frame, so the pulse speed follows the
				// frame rate. It turns once x reaches scaleTweenSize.
				scaleDown = transform.localScale.x < scaleTweenSize ? false : true;
			}
			else {			
				transform.localScale = new Vector3(transform.localScale.x - scaleTweenDelta, transform.localScale.y - scaleTweenDelta, 0);
				scaleDown = transform.localScale.x > 1.0f ? true : false;
			}
		}

		public void Destroy()
		{
			Destroy(gameObject);
		}
	}
}
