using UnityEngine;

namespace LORVINEX
{
	/// <summary>
	/// Interrogate the screen and drag resolution down if need be, back up if you can.
	/// </summary>
	public class QualityAdjuster : ALTBehaviour
	{
		#region Public Members ================================================================================
		/// <summary>
		/// Quality 0 size.
		/// </summary>
		public Vector2 Quality0Size;
		/// <summary>
		/// Quality 1 size.
		/// </summary>
		public Vector2 Quality1Size;
		#endregion ============================================================================================

		#region Constants =====================================================================================
		/// <summary>
		/// Time to wait between size checks.
		/// </summary>
		const float INTERVAL = 5.0f;
		#endregion ============================================================================================

		#region Private and Protected Members =================================================================
		/// <summary>
		/// The time left.
		/// </summary>
		private float timeLeft = INTERVAL;
		/// <summary>
		/// The Unity Quality setting.
		/// </summary>
		private int currQuality = 2;
		/// <summary>
		/// Frame rate is sampled every update, with 0.5 passed to its Start.
		/// </summary>
		private FPSLogic fpsLogic = new FPSLogic();
		#endregion ============================================================================================

		// Use this for initialization
		private void Start()
		{
			timeLeft = INTERVAL;
			fpsLogic.Start(0.5f);
		}
		
		// Update is called once per frame
		private void Update()
		{
			fpsLogic.Update();

			// The first check comes after INTERVAL seconds, then repeats every INTERVAL.
			if (timeLeft <= 0.0f)
			{
				CheckResolution();
				timeLeft = INTERVAL;
			}
			else
				timeLeft -= Time.deltaTime;
		}

		/// <summary>
		/// See if we need to adjust the unity quality setting.
		/// </summary>
		private void CheckResolution()
		{
			int nextQuality = 2;

			int pixelCount = Screen.width * Screen.height;
			// Small screens or low frame rate drop to level 0, e.g. 800x480 = 384000 pixels
			// against a 960x540 limit of 518400.
			if (pixelCount <= (Quality0Size.x * Quality0Size.y) ||
				fpsLogic.fps < 20)
			{
				nextQuality = 0;
			}
			else if (pixelCount <= (Quality1Size.x * Quality1Size.y) ||
				fpsLogic.fps < 40)
			{
				nextQuality = 1;
			}
			else
				nextQuality = 2;

			// is different from current?
			if (currQuality != nextQuality)
			{
				this.currQuality = nextQuality;
				Util.Log("Change Quality to " + this.currQuality);
				QualitySettings.SetQualityLevel(this.currQuality);
			}
		}
	}
}
