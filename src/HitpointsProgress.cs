/*
 * Drives a UISlider from a Hitpoints component's HP percent. The component is found on enable: the
 * Kaiju when targetName is "Kaiju", otherwise the player. Update then copies the 0-to-1 ratio each
 * frame.
 */
using UnityEngine;

namespace LORVINEX
{
	public class HitpointsProgress : ALTBehaviour
	{
		public string targetName;
		Hitpoints hitpoints;
		UISlider slider;

		void OnEnable ()
		{
			if (GetGameStateMgr () == null)
				return;
			
			GameState state = GetGameStateMgr ().GetCurrentState ();
			if( state == null )
				return;
			
			GameObject go = state.GetRootGO();
			if (go == null)
				return;

			if (targetName == "Kaiju")
			{
				GameStateMgr ms = GetGameStateMgr ();
				if (ms == null)
					return;
		
				// The Kaiju target needs the current state to be a GSRobot, because the explicit
				// cast throws otherwise.
				GSRobot gs = (GSRobot)ms.GetCurrentState ();
				if (gs == null)
					return;

				GameObject goKaiju = gs.GetGOKaiju ();
				if (goKaiju == null)
					return;

				hitpoints = goKaiju.GetComponent<Hitpoints> ();
			}
			else
			{
				GameObject playerGO = GameMgr.Instance.GetPlayerGO ();
				if (playerGO == null)
					return;
				
				hitpoints = playerGO.GetComponent<Hitpoints> ();
			}

			slider = gameObject.GetComponent<UISlider> ();
		}
		void Update ()
		{
			// If any lookup failed in OnEnable, the slider is left unchanged until the next
			// enable.
			if (hitpoints == null || slider == null)
				return;

			slider.value = hitpoints.GetHPPercent ();
		}
	}
}
