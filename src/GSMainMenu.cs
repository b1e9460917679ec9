/*
 * Main menu game state. Entering shows UIWorldMap and listens for GlobeSpinToSilverCity, which
 * makes the GlobeController on SuperV_Globe spin to focus SilverCity. Exiting hides the world map
 * and settings UI, saves user data and removes the listener.
 */
using UnityEngine;

namespace LORVINEX
{
	public class GSMainMenu : GameState
	{
		public override void Enter()
		{
			Util.Log("GSMainMenu::Enter");

			GameObject goGameMgr = GameMgr.Instance.gameObject;
			// When the game manager object is gone, the listener is not added and the map is not
			// shown.
			if (!goGameMgr) return;

			// listeners for globe / menu rotation focus
			if (GetNotifyMgr() != null) {
				GetNotifyMgr().AddListener(NotifyType.GlobeSpinToSilverCity, SpinToSilverCity);
			}
			
			GetUIMgr().ShowUI("UIWorldMap");
		}


		public void SpinToSilverCity(Notify n)
		{
			GameObject globe = GameObject.Find("SuperV_Globe");
			// Does nothing when the globe or its controller is absent.
			if (globe == null) return;
			
			GlobeController gc = globe.GetComponent<GlobeController>();
			if (gc == null) return;
			
			gc.SpinAndFocus(WorldCity.SilverCity, 2.0f, 1.0f, 0.0f);
		}
		
		public override void Update()
		{
			base.Update();
		}
		
		public override void Exit()
		{
			GetUIMgr().HideUI ("UIWorldMap");
			GetUIMgr().HideUI ("UISettings");

			GameMgr.GetUDM().Save();

			// remove listeners for globe / menu rotation focus
			if (GetNotifyMgr() != null) {
				GetNotifyMgr().RemoveListener(NotifyType.GlobeSpinToSilverCity, SpinToSilverCity);
			}
		}
	}
}
