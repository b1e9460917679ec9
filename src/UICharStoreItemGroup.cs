/*
 * Looks up and coordinates the store item components under this object. The first lookup or
 * selection change collects all child items once. After that, a selection change calls OnDeselect
 * on every item whose iapID differs from the selected one.
 */
using UnityEngine;
namespace LORVINEX
{
	public class UICharStoreItemGroup : ALTBehaviour
	{

		
		UICharStoreItem[] groupItems;

		
		public UICharStoreItemGroup()
		{
		}

		 

		
		public UICharStoreItem GetItemInGroup(string iapID)
		{
			if (this.groupItems == null)
			{
				this.Init();
			}
			if (this.groupItems == null)
			{
				return null;
			}
			for (int i = 0; i < this.groupItems.Length; i++)
			{
				UICharStoreItem groupItem = this.groupItems[i];
				// Matching is by exact iapID string, and the first match in child order wins.
				if (groupItem.iapID == iapID)
				{
					return groupItem;
				}
			}
			return null;
		}

		
		private void Init()
		{
			this.groupItems = base.gameObject.GetComponentsInChildren<UICharStoreItem>();
		}

		
		public void OnChangeSelectedItem(UICharStoreItem item)
		{
			this.OnChangeSelectedItem(item, true);
		}

		
		public void OnChangeSelectedItem(UICharStoreItem item, bool oneItemOnly)
		{
			if (item == null)
			{
				return;
			}
			if (this.groupItems == null)
			{
				this.Init();
			}
			for (int i = 0; i < this.groupItems.Length; i++)
			{
				UICharStoreItem groupItem = this.groupItems[i];
				if (groupItem.iapID != item.iapID)
				{
					groupItem.OnDeselect();
				}
			}
		}
	}
}
