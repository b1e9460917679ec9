/*
 * Scrolls a friend leaderboard. On enable it springs the panel to a constrained position. The
 * first and me buttons spring to a rank, placing each row scrollHeight units below the one before
 * it.
 */
using UnityEngine;

namespace LORVINEX
{	
	public class LeaderBoard : ALTBehaviour
	{
		const float OFFSET = -4.0f;
		public float scrollHeight;
		public GameObject scrollPanelGO;
		public UIScrollView scrollViewUI;
		public UIPanel scrollPanelUI;

		DataFriendEntry myDataFriendEntry;
		float maxY;

		public void OnEnable ()
		{
			if (scrollViewUI == null)
				return;

			Bounds b = scrollViewUI.bounds;
			
			// NGUI's CalculateConstrainOffset gives the shift that keeps the content bounds inside
			// the panel. The result is rounded to whole units and eased in with spring strength
			// 13.
			Vector3 offset = scrollPanelUI.CalculateConstrainOffset (b.min, b.max);
			
			Vector3 vNew = scrollPanelGO.transform.localPosition + offset;
			vNew.x = Mathf.Round (vNew.x);
			vNew.y = Mathf.Round (vNew.y);
			maxY = vNew.y;
			SpringPanel.Begin (scrollPanelGO, vNew, 13f);
		}

		public void OnFirstBtn ()
		{
			if (scrollPanelGO == null)
				return;

			ScrollToRank (1);
		}

		public void OnMeBtn ()
		{
			if (scrollPanelGO == null)
				return;

			// Once found, the player's entry is cached and later presses skip the search.
			if (myDataFriendEntry != null)
			{
				ScrollToRank (myDataFriendEntry.ranking);
				return;
			}
			
			// find myself
			foreach (DataFriendEntry child in scrollPanelGO.GetComponentsInChildren<DataFriendEntry>())
			{
				// There is no break, so the last entry matching the Facebook user id wins.
				if (child.userId == FB.UserId)
				{
					myDataFriendEntry = child;
				}
			}
			
			// move scroll to self
			if (myDataFriendEntry != null)
			{
				ScrollToRank (myDataFriendEntry.ranking);
			}
		}

		void ScrollToRank (int rank)
		{
			// get scroll spring
			SpringPanel spring = scrollPanelGO.GetComponent<SpringPanel>();
			if (spring == null)
				return;
			
			// center on entry
			float y = (rank-1)*(scrollHeight);
			spring.target = new Vector3(spring.target.x, y, spring.target.z);
			// Enabling the spring makes it move toward the new target.
			spring.enabled = true;	
		}
	}
}
