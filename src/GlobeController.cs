/*
 * Turns a globe model by touch or mouse drags and flings it with an eased iTween spin on release.
 * It also turns city positions into viewport coordinates for screen markers. Start collects the
 * cities: the run city comes first, then every other child that has a collider. Each frame
 * UpdateInput raycasts the pointer and feeds MouseDown, and UpdateRotation then turns the globe
 * once the drag has gone far enough. The SpinAndFocus coroutines face a city or area toward the
 * camera, spin, and post GlobeSpinFinish. Position queries return Vector3.back when there is
 * nothing to show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LORVINEX
{
	public class GlobeController : ALTBehaviour
	{		
		public Camera globeCamera;
		public float focusCityDuration = 0.25f;
		public float dragGlobeMult = 0.25f;

		/// <summary>
		/// Pointer rays stop 20 world units from the camera, so colliders farther away are never
		/// hit.
		/// </summary>
		const float RAYCAST_DIST = 20.0f;
		/// <summary>
		/// Measured in screen pixels. The pointer must move a total of more than 10 pixels during a
		/// press before the globe rotates, so a tap does not turn it.
		/// </summary>
		float dragThreshold = 10;
		bool rotationEnabled = true;
		/// <summary>
		/// Index 0 holds the run city when it is set and has a collider. GetCityVPPos(int) relies
		/// on this and keeps index 0 visible even on the back face.
		/// </summary>
		List<GameObject> cities = new List<GameObject>();

		public GameObject runCity;
		public GameObject cityBeach;
		public GameObject cityDustyDunes;
		public GameObject cityFrostValley;
		public GameObject cityLavaLands;
		public GameObject citySilverCity;
		public GameObject cityTechnopolis;
		public GameObject cityGreatJungle;
		public GameObject cityWallOfOrient;

		/// <summary>
		/// prevPos and deltaPos are screen positions. deltaPos holds the last frame's pointer
		/// movement and is kept after release so UpdateRotation can fling with it.
		/// </summary>
		Vector3 prevPos;
		Vector3 deltaPos;
		bool isMouseDown;
		float dragDistance;
		/// <summary>
		/// zDistFromCam is the depth passed to ViewportToWorldPoint in AlignCenterToViewport.
		/// childHit is the nearest direct child hit by the latest raycast.
		/// </summary>
		float zDistFromCam;
		GameObject childHit;
		Vector3 childDir;
		/// <summary>
		/// Set to the x extent of the globe's collider bounds, it is the rim radius used to place
		/// markers for cities on the back face.
		/// </summary>
		float colliderRadius;

		void Start()
		{
			// Measured once, so later camera or globe moves are not reflected in
			// AlignCenterToViewport.
			if (globeCamera != null)
				zDistFromCam = transform.localPosition.z - globeCamera.transform.position.z;
			
			// Added before the child loop so the run city takes index 0.
			if (runCity != null && runCity.collider != null)
				cities.Add (runCity);

			foreach (Transform child in transform) 
			{
				if (child == null || child.gameObject == null)
					continue;
				
				if (child.collider == null)
					continue;
				
				// Skipped here because it was already added above, which keeps it from appearing
				// twice.
				if (child.gameObject == runCity)
					continue;
				
				cities.Add (child.gameObject);
			}

			if (collider != null)
				colliderRadius = collider.bounds.extents.x;
		}

		public void FocusRunCity ()
		{
		}

		public int GetCityCount ()		{	return cities.Count;	}
		
		void Update()
		{
			// Input runs first so UpdateRotation uses this frame's drag delta and press state.
			UpdateInput();
			UpdateRotation();
		}

		public void AlignCenterToViewport (Vector3 position)
		{	
			if (globeCamera == null)
				return;

			// ViewportToWorldPoint reads z as depth from the camera. Fixing it keeps the globe's
			// depth and only moves its center, so (0.5, 0.5) puts the globe in the middle of the
			// screen.
			position.z = zDistFromCam;
			Vector3 wp = globeCamera.ViewportToWorldPoint (position);
			transform.position = wp;
		}

		public Vector3 GetSelectedVPPos ()
		{
			return GetCityVPPos (childHit, false);
		}		

		public Vector3 GetRunCityVPPos ()
		{
			return GetCityVPPos (runCity, true);
		}		
		
		public Vector3 GetCityVPPos (int index)
		{
			// An index outside the list returns the Vector3.back sentinel.
			if (index < cities.Count)
				return GetCityVPPos (cities[index], index == 0);

			return Vector3.back;
		}

		public Vector3 GetObjectPos (WorldCity city, string name)
		{
			GameObject go = null;
			switch (city)
			{
			case WorldCity.Beach:			go = cityBeach;				break;
			case WorldCity.DustyDunes:		go = cityDustyDunes;		break;
			case WorldCity.FrostValley:		go = cityFrostValley;		break;
			case WorldCity.LavaLands:		go = cityLavaLands;			break;
			case WorldCity.SilverCity:		go = citySilverCity;		break;
			case WorldCity.Technopolis:		go = cityTechnopolis;		break;
			case WorldCity.GreatJungle:		go = cityGreatJungle;		break;
			case WorldCity.WallOfOrient:	go = cityWallOfOrient;		break;
			}

			if (go == null)
				return Vector3.back;

			// Util.Find looks up the object named `name` under the city.
			go = Util.Find(go, name);
			if (go == null)
				return Vector3.back;
			
			Vector3 position = go.transform.position;
			// A z below the globe center counts as the front half, the same test the private
			// GetCityVPPos uses. Objects on the far half return the sentinel.
			if (position.z < transform.position.z)	return globeCamera.WorldToViewportPoint (position);
			else									return Vector3.back;
		}			

		public Vector3 GetCityVPPos (WorldCity c)
		{
			switch (c)
			{
			case WorldCity.Beach:			return GetCityVPPos (cityBeach, false);
			case WorldCity.DustyDunes:		return GetCityVPPos (cityDustyDunes, false);
			case WorldCity.FrostValley:		return GetCityVPPos (cityFrostValley, false);
			case WorldCity.LavaLands:		return GetCityVPPos (cityLavaLands, false);
			case WorldCity.SilverCity:		return GetCityVPPos (citySilverCity, false);
			case WorldCity.Technopolis:		return GetCityVPPos (cityTechnopolis, false);
			case WorldCity.GreatJungle:		return GetCityVPPos (cityGreatJungle, false);
			case WorldCity.WallOfOrient:	return GetCityVPPos (cityWallOfOrient, false);
			}
			// Enum values with no case fall back to the run city's position.
			return GetRunCityVPPos ();
		}

		Vector3 GetCityVPPos (GameObject goCity, bool showIfBack)
		{
			if (goCity == null || goCity.renderer == null)
				return Vector3.back;

			Bounds b = goCity.renderer.bounds;
			Vector3 center = transform.position;

			Vector3 cenToCity = b.center - center;
			float mag = cenToCity.magnitude;			
			 // Pushes the marker out from the globe center to 1.4 times the city's distance so it
			 // floats above the surface. A city center 2 units from the globe center gives a point
			 // 2.8 units out in the same direction.
			 cenToCity = cenToCity.normalized * mag*1.4f + center;

			// if city is in front
			if (cenToCity.z < center.z)
				return globeCamera.WorldToViewportPoint (cenToCity);
			else
			{
				// if city is in back
				if (showIfBack)
				{
					// For a back-face city, drops the city center onto the plane at the globe
					// center's depth. It then scales that offset by 100 and clamps it to 1.1 times
					// the collider radius. This pins the marker to the globe's rim in the city's
					// direction: with radius 2, the marker sits 2.2 units from the center.
					Vector3 cenToCenCity = b.center;
					cenToCenCity.z = center.z;
					cenToCenCity -= center;
					cenToCenCity = Vector3.ClampMagnitude (cenToCenCity*100.0f, colliderRadius*1.1f);
					cenToCenCity += center;
					return globeCamera.WorldToViewportPoint (cenToCenCity);	
				}
			}

			return Vector3.back;
		}

		public Vector3 GetGlobeVPPos ()
		{
			return globeCamera.WorldToViewportPoint (transform.position);
		}

		void UpdateRotation ()
		{
			// Once a press has passed the threshold, MouseDown stops adding to dragDistance, so
			// the gate stays open until the next press resets it.
			if (dragDistance <= dragThreshold)
				return;
			
			Vector3 rotationAxis = new Vector3 ();
			// The rotation is perpendicular to the drag: a horizontal drag spins about world y and
			// a vertical drag about world x. Transform.Rotate reads the vector as Euler degrees,
			// so a 20-pixel move right with a multiplier of 0.25 gives (0, -5, 0), which is 5
			// degrees about y.
			rotationAxis.x = deltaPos.y;	
			rotationAxis.y = -deltaPos.x;			
			rotationAxis *= dragGlobeMult;
			
			if (isMouseDown)
			{
				transform.Rotate (rotationAxis, UnityEngine.Space.World);
			}
			else
			{
				if (deltaPos != Vector3.zero)
				{
					Hashtable param = new Hashtable();				
					// iTween's RotateBy amount counts whole turns, so dividing by 360 keeps the
					// same degrees as the last frame's drag, eased over 0.5 s with overshoot.
					param.Add("amount", rotationAxis/360);
					param.Add("time", 0.5f);
					param.Add("easetype", "easeOutBack");
					param.Add("space", UnityEngine.Space.World);

					iTween.RotateBy (gameObject, param);
					// Clearing the delta makes the fling start only once per release.
					deltaPos = Vector3.zero;
				}
			}
		}

		void UpdateInput()
		{
			Vector3 currPos = new Vector3();
			bool mouseCheck = false;

			// Disabling rotation ends a drag under way, with no spin-out.
			if (rotationEnabled == false)
			{
				MouseUp ();
				deltaPos = Vector3.zero;
				return;
			}
			
			// The first touch takes priority over the mouse. A touch that has Ended or was
			// Canceled counts as a release.
			if (Input.touchCount > 0)
			{
				Touch touch = Input.GetTouch(0);
				if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
				{
					mouseCheck = true;
					currPos = touch.position;
				}
			}
			else if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))	
			{				
				mouseCheck = true;
				currPos = Input.mousePosition;
			}
		
			// Dragging needs the pointer off any hovered UI object and on the globe's own
			// collider. IsPointToObject also refreshes childHit as a side effect.
			if (mouseCheck && UICamera.hoveredObject == null && IsPointToObject (currPos))
				MouseDown (currPos);
			else
				MouseUp ();

			// The F key spins to the area named "0" under Technopolis: two turns over one second,
			// with no delay.
			if( Input.GetKeyDown(KeyCode.F) )
			{
				SpinAndFocusToArea(WorldCity.Technopolis,0, 2.0f, 1.0f, 0.0f );
			}
		}

		void MouseDown(Vector3 currPos)
		{
			// The first frame of a press zeroes the delta and distance so the previous press's
			// fling values do not carry over.
			if (!isMouseDown)
			{
				deltaPos = Vector3.zero;				
				dragDistance = 0;
			}
			else
			{
				deltaPos = currPos - prevPos;
				// Adding stops once the threshold is passed, so dragDistance only needs to show
				// whether the threshold was crossed.
				if (dragDistance <= dragThreshold)
					dragDistance += deltaPos.magnitude;
			}			
			isMouseDown = true;
			prevPos = currPos;
		}

		void MouseUp()
		{
			isMouseDown = false;
		}

		public void SpinAndFocus (WorldCity city, float revolutions = 2.0f, float duration = 1.0f, float delay = 0.0f)
		{
			StartCoroutine (SpinAndFocusCR (city, revolutions, duration, delay));
		}
		public void SpinAndFocusToArea(WorldCity city, int areaIndex, float revolutions = 2.0f, float duration = 1.0f, float delay = 0.0f)
		{
			StartCoroutine (SpinAndFocusCR (city, areaIndex, revolutions, duration, delay));
		}
		
		IEnumerator SpinAndFocusCR (WorldCity city, int areaIndex, float revolutions, float duration, float delay)
		{
			// The city lookup and rotation reset wait until the delay ends.
			yield return new WaitForSeconds( delay );
			
			GameObject goFocus = null;
			switch (city)
			{
			case WorldCity.Beach:			goFocus = cityBeach;		break;
			case WorldCity.DustyDunes:		goFocus = cityDustyDunes;	break;
			case WorldCity.FrostValley:		goFocus = cityFrostValley;	break;
			case WorldCity.LavaLands:		goFocus = cityLavaLands;	break;
			case WorldCity.SilverCity:		goFocus = citySilverCity;	break;
			case WorldCity.Technopolis:		goFocus = cityTechnopolis;	break;
			case WorldCity.GreatJungle:		goFocus = cityGreatJungle;	break;
			case WorldCity.WallOfOrient:	goFocus = cityWallOfOrient;	break;
			}
			
			// if null quit
			if (goFocus == null)
				yield break;
			
			// straighten out globe
			transform.rotation = Quaternion.identity;

			// find areaIndex
			GameObject goAreaIndex = Util.Find (goFocus, areaIndex.ToString ());

			// if cannot find, revert to old focus city method
			if( goAreaIndex == null )
			{
				// The delay has already passed, so the old method spins at once.
				SpinAndFocus( city, revolutions, duration, 0.0f );
				yield break;
			}

			// calculate rotation
			Vector3 dir = goAreaIndex.transform.position - goFocus.transform.position;
			// The area is looked up with the globe at identity rotation. FromToRotation then turns
			// the city-anchor-to-area direction onto the globe-to-camera direction, so the area
			// faces the camera.
			Vector3 camDir = globeCamera.transform.position - transform.position;
			Quaternion newRot = Quaternion.FromToRotation (dir, camDir);

			transform.rotation = newRot;
			
			Hashtable param = new Hashtable();
			// The spin turns `revolutions` full turns about world y. A whole number such as 2 (720
			// degrees) ends at the same orientation, so the facing is kept. OnFinishGlobeRotate is
			// called by name when the spin completes.
			param.Add("y", revolutions);
			param.Add("time", duration);
			param.Add("easetype", "easeOutBack");	
			param.Add("space", UnityEngine.Space.World);
			param.Add("oncomplete", "OnFinishGlobeRotate");
			iTween.RotateBy (gameObject, param);
		}

		IEnumerator SpinAndFocusCR (WorldCity city, float revolutions, float duration, float delay)
		{
			yield return new WaitForSeconds( delay );
			
			GameObject goFocus = null;
			switch (city)
			{
			case WorldCity.Beach:			goFocus = cityBeach;		break;
			case WorldCity.DustyDunes:		goFocus = cityDustyDunes;	break;
			case WorldCity.FrostValley:		goFocus = cityFrostValley;	break;
			case WorldCity.LavaLands:		goFocus = cityLavaLands;	break;
			case WorldCity.SilverCity:		goFocus = citySilverCity;	break;
			case WorldCity.Technopolis:		goFocus = cityTechnopolis;	break;
			case WorldCity.GreatJungle:		goFocus = cityGreatJungle;	break;
			case WorldCity.WallOfOrient:	goFocus = cityWallOfOrient;	break;
			}
			
			if (goFocus == null)
				yield break;
			
			// straighten out globe
			transform.rotation = Quaternion.identity;
			
			// calculate rotation
			Bounds b = goFocus.renderer.bounds;
			// The offset from the city's transform to its renderer's bounds center is the
			// direction that gets turned toward the camera. The city must have a renderer.
			Vector3 dir = b.center - goFocus.transform.position;
			Vector3 camDir = globeCamera.transform.position - transform.position;
			Quaternion newRot = Quaternion.FromToRotation (dir, camDir);

			transform.rotation = newRot;
			
			Hashtable param = new Hashtable();
			param.Add("y", revolutions);
			param.Add("time", duration);
			param.Add("easetype", "easeOutBack");	
			param.Add("space", UnityEngine.Space.World);
			param.Add("oncomplete", "OnFinishGlobeRotate");
			iTween.RotateBy (gameObject, param);
		}

		void OnFinishGlobeRotate ()
		{
			NotifyMgr notifyMgr = GetNotifyMgr();
			if (notifyMgr != null)
			{
				// Sent once each focus spin finishes, whether it focused a city or an area.
				notifyMgr.PostNotify (NotifyType.GlobeSpinFinish, this);
			}
		}

		void FocusChildHit(bool immediate)
		{
			if (childHit == null || childHit.renderer == null)
				return;
			
			Quaternion prevRotation = transform.rotation;
			// The target is computed from identity so the renderer bounds are measured in the
			// unrotated pose. The previous rotation is then restored before animating toward the
			// target.
			transform.rotation = Quaternion.identity;
			Bounds b = childHit.renderer.bounds;
			childDir = b.center - childHit.transform.position;
			Vector3 camDir = globeCamera.transform.position - transform.position;
			Quaternion newRot = Quaternion.FromToRotation (childDir, camDir);
			
			if (immediate)
				transform.rotation = newRot;
			else
			{
				transform.rotation = prevRotation;
				// Stopping by string name works only because RotateTo is started by name. It ends
				// any earlier RotateTo so two animations do not fight.
				StopCoroutine ("RotateTo");
				RotateToParam p = new RotateToParam();
				p.to = newRot;
				p.duration = focusCityDuration;
				StartCoroutine ("RotateTo", p);
			}
		}		
		
		public class RotateToParam
		{
			public Quaternion to;
			public float duration;
		}

		IEnumerator RotateTo (RotateToParam p)
		{
			if (p == null)
				yield break;
			
			Quaternion to = p.to;
			float duration = p.duration;
			
			float t = 0.0f;
			Quaternion from = transform.rotation;

			while (t <= 1.0f)
			{
				// t grows by deltaTime/duration. With a 0.25 s duration at 60 fps it finishes in
				// about 15 frames. Slerp clamps t at 1, so the last frame lands on the target.
				t += Time.deltaTime/duration;
				transform.rotation = Quaternion.Slerp (from, to, t);
				yield return null;
			}
		}

		public void EnableRotation (bool e)		{	rotationEnabled = e;	}
		public bool IsRotationEnabled ()		{	return rotationEnabled;	}
		
		bool IsPointToObject (Vector3 screen)
		{
			if (globeCamera == null)
				return false;
				
			Ray ray = globeCamera.ScreenPointToRay (screen);
			// Cleared on every call, so a miss leaves no stale selection.
			childHit = null;

			bool hitGlobe = false;
			// Starts above RAYCAST_DIST so any child hit qualifies as the first candidate.
			float closest = 10000;
			RaycastHit[] hits = Physics.RaycastAll (ray, RAYCAST_DIST);
			foreach (RaycastHit h in hits)
			{
				if (h.collider == null)
					continue;

				if (h.collider.gameObject == gameObject)
				{
					hitGlobe = true;
				}
				else
				{
					// Only direct children of the globe are matched, and the nearest hit among
					// them wins.
					foreach (Transform child in transform) 
					{
						if (child == null)
							continue;

						if (child.gameObject == h.collider.gameObject)
						{
							if( closest > h.distance )
							{
								childHit = child.gameObject;
								closest = h.distance;
							}
						}
					}
				}
			}
			// Only a hit on the globe's own collider counts. A child hit alone sets childHit but
			// does not start a drag.
			return hitGlobe;
		}
	}
}
