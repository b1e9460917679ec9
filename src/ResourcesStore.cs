/*
 * Asset catalogue of store items: each Info entry carries its purchase id, type, prices in coins,
 * gems and real currency, level-based unlock rules, labels, icons and prefabs. On enable the list
 * is reordered by idIAP, so positions in infos follow that sorted order rather than the order set
 * in the editor.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LORVINEX {
	public class ResourcesStore : ScriptableObject {
		public enum Type {
			/// <summary>
			/// Values run from 0 upward and Unity serializes enums as these integers, so inserting
			/// a member shifts the stored meaning of every later one.
			/// </summary>
			IAP_Gems = 0,
			IAP_Coins,
			Convert,
			IAP_Char,
			IAP_Vehicle,
			IAP_MinionOutfit,
			IAP_SentaiOutfit,
			IAP_Trail,
			IAP_Item,
			Null
		}

		[System.Serializable]
		public class Info {
			// Primary info
			[Header("Primary Info")]
			public string idIAP;
			[Tooltip("Primarily used in SkinMgr; can be alternate access name for item")]
			public string referenceName;
			public Type type;

			// Prices
			[Header("Prices")]
			public int numCoins;
			public int numGems;
			public float numCurrency;

			// Unlock properties
			[Header("Unlock Properties")]
			public bool isUnlocked;

			[Tooltip("if this item can be bought by the time levelBuyUnlock is reached")]
			public bool isBuyUnlockable;
			public int levelBuyUnlock;

			[Tooltip("if this item automatically unlocks by the time levelAutoUnlock is reached")]
			public bool isAutoUnlock; // Auto unlock when reaching a certain level
			public int levelAutoUnlock;

			// Item labels
			[Header("Item Labels")]
			public string productName;
			public string vehicleName;
			public string productDescription;
			public string locProductName;
			public string locProductDescription;

			// Icon for scroll view
			[Header("Icon for Store Scroll View")]
			public string iconName;
			public string iconVehicleName;
			public UIAtlas iconAtlas;

			// Icon for display
			[Header("Icon for Store Display")]
			public string thumbnailName;
			public UIAtlas thumbnailAtlas;

			// Comics
			[Header("Comics Index (0 means none)")]
			public int heroComicsIndex; // 0 means none

			// Sentai-specific prefabs
			[Header("Sentai-specific Prefabs")]
			public GameObject runnerPrefab;
			public GameObject vehiclePrefab;
			[Tooltip("Used for type IAP_SentaiOutfit")]
			public SentaiSkinPref sentaiSkinPref;

			[Header("Localized Labels")]
			public bool useLocText = true;

			// For associating with items that come with this item when purchased
			[Header("Item Association Data")]
			public List<string> associatedIAPItems = new List<string>();
		}

		public List<Info> infos = new List<Info>();

		private void OnEnable() {
			// A null list is left as it is, since OrderBy would throw on it.
			if (infos == null) {
				return;
			}

			// Sort the store infos by id
			infos = infos.OrderBy(i => i.idIAP).ToList();
		}
	}
}
