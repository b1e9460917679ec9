/*
 * Shows the stored TotalCoins value on the label of the same game object, re-reading it every half
 * second.
 */
using LORVINEX;
using UnityEngine;

namespace LORVINEX{
	//--------------------------------------------------------------
	// Main Methods-
	//--------------------------------------------------------------
	public class TotalCoinsUpdater : ALTBehaviour {
		
		//--------------------------------------------------------------
		// Member Properties-
		//--------------------------------------------------------------
		UILabel label;
		/// <summary>
		/// Starts at 0, so the first Update shows the count at once.
		/// </summary>
		float interval = 0;

		//--------------------------------------------------------------
		// Main Methods-
		//--------------------------------------------------------------
		void Start () {
			label = gameObject.GetComponent<UILabel>();
		}
		
		void Update () {
			if(!label)
				return;
			
			// update the interval first...
			interval -= Time.deltaTime;
			if(interval > 0)
				return;
			
			// Adding rather than resetting keeps the period steady; for example, -0.02 becomes
			// 0.48.
			interval += 0.5f;
			
			int totalCoins = GameMgr.GetUDM().GetInt("TotalCoins", 0);
			label.text = totalCoins.ToString() + "(c)";
		}
	}

}
