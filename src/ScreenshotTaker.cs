/*
 * Captures gameplay pictures into an offscreen render texture when chosen notifications arrive
 * during a run. OnEnable sizes a texture pair to the screen, capping width at maxWidth while
 * keeping the aspect ratio. It then subscribes to the start, reset, stop and configured capture
 * notifications. A start notification arms capturing once the tutorial run is done, and each
 * capture notification starts TakeScreenshot if no capture is in progress and fewer than maxShots
 * were taken. Callers copy the result out with GetScreenshotTexture, and GetScreenshot turns that
 * texture into JPG bytes.
 */
using System.Collections;
using System;
using LORVINEX;
using UnityEngine;

namespace LORVINEX{

	/// <summary>
	/// Inspector entry naming a notification that triggers a capture; entries set to Null are
	/// skipped both when subscribing and when unsubscribing.
	/// </summary>
	[System.Serializable]
	public class InfoScreenshotNotif{
		public NotifyType notif;
		public int priority;
	}

	public class ScreenshotTaker : ALTBehaviour{

		//--------------------------------------------------------------
		// Member Properties-
		//--------------------------------------------------------------
		int width;
		int height;
		
		float posX;
		float posY;
		
		[SerializeField]private float offsetX;
		[SerializeField]private float offsetY;
		
		[SerializeField]private int maxWidth = 1280;
		[SerializeField]private int maxHeight = 720;
		
		[SerializeField]private float delay = 0.15f;
		/// <summary>
		/// Cap per run; the start, reset and stop handlers set the count back to zero.
		/// </summary>
		[SerializeField]private int maxShots = 3;
		[SerializeField]private float minInterval = 0f;
		[SerializeField]private float maxInterval = 0f;
		[SerializeField]private int minDistance = 0;
		[SerializeField]private int maxDistance = 0;
		
		private int currDistance;
		private int prevDistance;
		private int shotsTaken;
		private int latestShotPriority;
		
		private float rndInterval;
		private float rndDistance;
		
		/// <summary>
		/// True while TakeScreenshot runs, so OnScreenshotEvent never starts a second, overlapping
		/// capture.
		/// </summary>
		private bool isLocked;
		[SerializeField]private InfoScreenshotNotif[]notifs;
		
		private Counter interval;
		
		private UserDataMgr udm;
		
		private Texture2D textureOverlay;
		
		private RenderTexture rt;
		private NotifyMgr notifyMgr;
		private bool isRunning = false;

		//--------------------------------------------------------------
		// Main Methods-
		//--------------------------------------------------------------

		void OnEnable(){
			udm = GetUserDataMgr();

			if(udm!=null){
				prevDistance = udm.GetInt(PrefsTypes.RunPlayerDistance, 0);
			}

			if(maxInterval>0){
				interval = new Counter(maxInterval);
			}

			if(minDistance+maxDistance <= 0)
				rndDistance = UnityEngine.Random.RandomRange(minDistance, maxDistance+1);
				
			
			width = Screen.width;
			height = Screen.height;
			
			// Height over width; for example, a 1920x1080 screen gives 0.5625, and capping width
			// to 1280 yields a height of 720.
			float aspectRatio = (float)height/width;
			
			if(width>maxWidth){
				width = maxWidth;
				height = (int)(aspectRatio*width);
			}
			
			// The texture matches the render texture in size, so GetScreenshotTexture's ReadPixels
			// over the full rect fits exactly.
			textureOverlay = new Texture2D(width, height, TextureFormat.RGB24, false);
			rt = new RenderTexture(width,height,24);
			rt.Create();
			
			notifyMgr = GetNotifyMgr();
			if(notifyMgr==null){
				return;
			}

			isLocked = false;
			shotsTaken = 0;
			notifyMgr.AddListener(NotifyType.RunPlayerStartRun, this.OnEnableScreenshot);
			notifyMgr.AddListener(NotifyType.RobotStartFight, this.OnEnableScreenshot);
			notifyMgr.AddListener(NotifyType.RunPlayerDead, this.OnReset);
			notifyMgr.AddListener(NotifyType.RobotStopFight, this.OnStop);
			
			if(notifs==null){
				return;
			}
			
			// Every configured notification except Null can start a capture; OnDisable removes the
			// same list, so the array must not change while the component is enabled.
			foreach(InfoScreenshotNotif info in notifs){
				if(info.notif == NotifyType.Null)
					continue;
				notifyMgr.AddListener(info.notif, this.OnScreenshotEvent);
			}
		}

		void OnDisable(){
			// The texture and render target of this enable are freed here; OnEnable makes new ones.
			if(textureOverlay!=null){
				UnityEngine.Object.Destroy(textureOverlay);
			}
			if(rt!=null){
				UnityEngine.Object.Destroy(rt);
			}

			if(notifyMgr==null){
				return;
			}
			isRunning = false;

			notifyMgr.RemoveListener(NotifyType.RunPlayerStartRun, this.OnEnableScreenshot);
			notifyMgr.RemoveListener(NotifyType.RobotStartFight, this.OnEnableScreenshot);
			notifyMgr.RemoveListener(NotifyType.RunPlayerDead, this.OnReset);
			notifyMgr.RemoveListener(NotifyType.RobotStopFight, this.OnStop);
			
			if(notifs==null){
				return;
			}
			
			foreach(InfoScreenshotNotif info in notifs){
				if(info.notif == NotifyType.Null)
					continue;
				notifyMgr.RemoveListener(info.notif, this.OnScreenshotEvent);
			}
		}
		
		void Update () {
		}


		/// <summary>
		/// Renders every camera into rt one after another, yielding a frame between cameras. Later
		/// cameras draw over what earlier ones left, as their clear flags allow, and each camera is
		/// pointed back at the screen afterwards.
		/// </summary>
		IEnumerator TakeScreenshot(){
			 
			 isLocked = true; // lock it down til we tell you we are done.

			yield return new WaitForSeconds(delay);

			// We should only read the screen buffer after rendering is complete
			yield return new WaitForEndOfFrame();

			foreach(Camera c in Camera.allCameras){
					c.targetTexture = rt;
					c.Render();
					c.targetTexture = null;
					yield return 0;
			}

			isLocked = false; // unlock it back down!
			// Counted only after all cameras have finished, while the lock still blocks new
			// requests.
			shotsTaken++;
		}
		
		public void OnEnableScreenshot(Notify n){
			if(udm==null)
				return;
			// Capturing stays off until the tutorial-run flag is non-zero; with no user data
			// manager, the handler returns without arming.
			this.isRunning = (udm.GetInt(PrefsTypes.TutorialRunDone, 0)!=0);
			isLocked = false; // unlock it back down!

			shotsTaken = 0;
			latestShotPriority = -1;
		}

		public void OnReset(Notify n){
			this.isRunning = false;
			shotsTaken = 0;
			isLocked = false; // unlock it back down!
			latestShotPriority = -1;

			// When a time interval is configured, the counter restarts and the distance target is
			// left unchanged.
			if(maxInterval > 0){
				interval = new Counter(maxInterval);
				return;
			}
			
			// The int overload excludes its upper bound, hence the +1; for example, 100 and 200
			// draw from 100 to 200.
			if(minDistance+maxDistance > 0)
				rndDistance = UnityEngine.Random.RandomRange(minDistance, maxDistance+1);
		}

		public void OnStop(Notify n){
			this.isRunning = false;
			isLocked = false; // unlock it back down!
			shotsTaken = 0;
			latestShotPriority = -1;

			if(maxInterval > 0){
				interval = new Counter(maxInterval);
				return;
			}
			
			if(minDistance+maxDistance > 0)
				rndDistance = UnityEngine.Random.RandomRange(minDistance, maxDistance+1);


		}
		
		public void OnScreenshotEvent(Notify n){
			if(isRunning==false){
				return;
			}

			if(isLocked){
				return;
			}

			if(shotsTaken >= maxShots){
				return;
			}

			StartCoroutine(TakeScreenshot());
		}
		
		/// <summary>
		/// Encodes whatever textureOverlay currently holds, so GetScreenshotTexture must run first
		/// to copy the last capture into it.
		/// </summary>
		public byte[] GetScreenshot(int quality=75){
			
			return textureOverlay.EncodeToJPG(quality);
		}

		public Texture2D GetScreenshotTexture(){

			Rect readRect = new Rect(0, 0, width, height);
			// ReadPixels reads from the active render texture, so rt is made active for the read
			// and cleared afterwards; Apply then uploads the pixels.
			RenderTexture.active = rt;
			textureOverlay.ReadPixels (readRect, 0, 0);
			RenderTexture.active = null;
			textureOverlay.Apply ();

			return textureOverlay;
		}
		
		/// <summary>
		/// Returns true once the stored run distance reaches the target, then moves the target on
		/// by another random step; for example, a target of 150 with steps of 100 to 200 becomes
		/// 250 to 350. Needs udm to be set.
		/// </summary>
		private bool ReachedDistance(){
			
			if(minDistance + maxDistance <= 0)
				return false;
			
			currDistance = udm.GetInt(PrefsTypes.RunPlayerDistance, 0);
			
			if(currDistance < rndDistance)
				return false;
			
			// increase
			rndDistance += UnityEngine.Random.RandomRange(minDistance, maxDistance+1);
			return true;
		}
		
		private bool ReachedInterval(){
			
			if(minInterval+maxDistance <= 0)
				return false;
			
			if(interval==null)
				return false;
			
			// Advances the counter by the frame time; once it reports ready, a new limit between
			// minInterval and maxInterval is chosen and the counter restarts.
			interval.Update(Time.deltaTime);
			if(!interval.IsReady())
				return false;
			
			rndInterval = UnityEngine.Random.RandomRange(minInterval, maxInterval);
			interval.SetLimit(rndInterval);
			interval.Reset();
			return true;
		}
		
	}
}
