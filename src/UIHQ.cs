/*
 * Maps headquarters buttons to actions: most open a named UI through the UI manager, battle sim
 * switches the game state to "prerobot" and hides, and achievements and AK do nothing.
 */
namespace LORVINEX
{
using UnityEngine;

public class UIHQ : UIBase 
{
	//----------------------------------------------------------
	// Public methods

	public UIHQ() { ; }

	public void OnBattleSim() {
        if (GetGameStateMgr() != null) {
            GetGameStateMgr().SetState("prerobot");
        }
        Hide();
	}

	public void OnItems() {
        if (GetUIMgr() != null) {
            // Opens "UIStoreCharacter", a different name from the "UIStoreChar" screen that
            // OnSquad opens.
            GetUIMgr().ShowUI("UIStoreCharacter");
        }
	}

	public void OnAchievements() {
		
	}

	public void OnComics() {
        if (GetUIMgr() != null) {
            GetUIMgr().ShowUI("UIHQComics");
        }
	}

	public void OnSquad() {
        if (GetUIMgr() != null) {
            GetUIMgr().ShowUI("UIStoreChar");
        }
	}

	public void OnAK() {
	}

    /// <summary>
    /// Event listener from the player level button
    /// </summary>
    public void OnPlayerLevelBtn() {
        if (GetUIMgr() != null) {
            GetUIMgr().ShowUI("UIChecklist");
        }
    }

}
}
