/**
 * Due to the lazy programmer's wrong placement of raycaster touch and hit detection at SelectSceneMgr.cs, 
 * this is my attempt to rectify the problem...
 * This script aims to make it easier to detect hit
 */

using UnityEngine;

namespace LORVINEX{
	public class SentaiInputRaycaster : ALTBehaviour {

		private Ray rayInput;
		private Touch touch;
		private Camera mainCamera;
		private RaycastHit2D hit;
		private Collider2D colliderHit;
		private GameObject goHit;
		private bool isHit;
		private bool isActive;
		private NotifyMgr nm;
		/// <summary>
		/// Radius of the circle cast, so a touch slightly beside a character still selects it.
		/// </summary>
		private readonly float TOUCH_THRESHOLD = 0.15f;


		void OnEnable(){
			
			if(GetNotifyMgr()==null){
				return;
			}
			
			GetNotifyMgr().AddListener(NotifyType.RunSentaiSelected, this.OnRunSentaiChanged);
			GetNotifyMgr().AddListener(NotifyType.RunPlayerStartRun, this.OnRunStart);
		}
		
		void OnDisable(){
			if(GetNotifyMgr()==null){
				return;
			}
			
			GetNotifyMgr().RemoveListener(NotifyType.RunSentaiSelected, this.OnRunSentaiChanged);
			GetNotifyMgr().RemoveListener(NotifyType.RunPlayerStartRun, this.OnRunStart);
		}

		void OnRunSentaiChanged(Notify n){
			// Tapping is live only after a character has been selected and stops when the run
			// begins.
			isActive=true;
		}

		void OnRunStart(Notify n){
			isActive=false;
		}

		void Update () {

			if(!isActive){
				return;
			}

			// Cleared every frame so that a tap from an earlier frame is never cast again.
			isHit = false;

			if(mainCamera==null){
				mainCamera = Camera.main;
				if(mainCamera == null){
					return;
				}
			}
			
			// Mouse input is checked first; a touch that began in the same frame replaces its ray.
			if(Input.GetMouseButtonDown(0)){
				rayInput = mainCamera.ScreenPointToRay(Input.mousePosition);
				isHit = true;
			}
			
			if( Input.touchCount>0){
				touch = Input.GetTouch(0);
				// Only a touch in its Began phase counts, so holding a finger down selects once.
				if( touch.phase == TouchPhase.Began &&
				   touch.phase != TouchPhase.Ended &&
				   touch.phase != TouchPhase.Canceled){
					rayInput = mainCamera.ScreenPointToRay(touch.position);
					isHit = true;
				}
			}
			
			if(isHit){
				Debug.DrawLine(rayInput.origin, rayInput.direction, Color.red, 0.2f);
				// The cast starts at the ray origin and goes along the ray's direction with no
				// distance limit, so the first collider on that line is the one picked.
				hit = Physics2D.CircleCast(rayInput.origin, TOUCH_THRESHOLD, rayInput.direction);
				colliderHit = hit.collider;
				if(colliderHit!=null && colliderHit.CompareTag("Player")){ // if hit is detected and hit object has a tag Player
					goHit = colliderHit.gameObject;
					if(goHit==null){
						return;
					}
					nm = GameMgr.Instance.GetNotifyMgr();
					if(nm==null){
						return;
					}
					// This posts the same notification that turns this component on, with the
					// tapped object as the sender.
					nm.PostNotify(NotifyType.RunSentaiSelected, goHit);
				}
				
			}
		}
	}

}
