/*
 * Drives one entry of the character store. It resolves its child indicators, finds the store
 * record whose IAP id matches iapID, and sets the lock, gray tint and check mark from the
 * inventory and the player's level. InitItem runs on every enable and again before each selection.
 * Selection shows the highlight, hands the record to the display and this entry to the group, and
 * stores the product name as an analytics property. ItemUnlocked and ItemSelected notifications
 * then keep the indicators current.
 */
using LORVINEX;
using UnityEngine;

namespace LORVINEX{
	//--------------------------------------------------------------
	// Main Methods-
	//--------------------------------------------------------------
	public class UICharStoreItem : ALTBehaviour {
		
		//--------------------------------------------------------------
		// Member Properties-
		//--------------------------------------------------------------
		public string iapID;
		public bool isBestValue; //not yet used

		public GameObject itemThumbnail;
		public GameObject itemSelectedIndicator;
		public GameObject lockedIndicator;
		public GameObject checkMarkIndicator;

		public GameObject itemDisplay; //reference to the UICharStoreItemDisplay object
		public GameObject itemGroup; //reference to the UICharStoreItemGroup object

		/// <summary>
		/// Looked up once from the Store resource and kept across later InitItem calls.
		/// </summary>
		ResourcesStore.Info itemInfo;
		DataInventoryItem dii;

		/// <summary>
		/// Keeps repeated InitItem calls from subscribing the handlers more than once.
		/// </summary>
		bool hasAddedListener;
		UISprite itemSprite;
		//--------------------------------------------------------------
		// Main Methods-
		//--------------------------------------------------------------

		private void InitItem(){

			if(!CheckForNullValues())
				return;

			//Init basic properties
			InventoryMgr iMgr = GameMgr.Instance.GetInventoryMgr();
			if(iMgr==null){
				return;
			}
			UserDataMgr udm = GameMgr.GetUDM();
			if(udm==null){
				return;
			}
			itemSprite = itemThumbnail.GetComponent<UISprite>();
			if(itemSprite==null){
				return;
			}
			ResourcesStore rStore = Resources.Load<ResourcesStore>("Store");
			if(rStore==null){
				return;
			}
			if(itemInfo==null){
				// Takes the first record for which Util.StringCompare returns 0; if none matches,
				// InitItem stops and leaves the indicators untouched.
				foreach (ResourcesStore.Info item in rStore.infos) {
					if(Util.StringCompare(item.idIAP, iapID, false)!=0){
						continue;
					}
					itemInfo = item;
					break;
				}
			}
			if(itemInfo==null) {
				return;
			}

			//Determine if item is unlocked
			bool isInInventory = iMgr.IsInInventory(itemInfo.idIAP);
			// Requires both a reached level and isBuyUnlockable; for example, levelBuyUnlock 5
			// passes at player level 5 or more.
			bool isEnoughLevel = itemInfo.levelBuyUnlock <= udm.GetPlayerLevel() && itemInfo.isBuyUnlockable;
			// There are three outcomes: owned items are unlocked with their inventory record,
			// level-unlocked but unbought items are unlocked yet gray, and all others show the
			// lock and gray.
			if(isInInventory || isEnoughLevel) {
				lockedIndicator.SetActive(false);
				if(isInInventory){
					dii = iMgr.GetItem(itemInfo.idIAP);
				}
				else{ 
					//This occurs if the player is of a certain level that is enough to unlock 
					//  the condition to buy this item.
					dii = null;
				}
				if(isEnoughLevel && !isInInventory){ //if player is of certain level, but has not actually bought the 
										//   item, colorize the image to gray
					itemSprite.color = Color.gray;
				}
			}
			else{
				lockedIndicator.SetActive(true);
				itemSprite.color = Color.gray;
				dii = null;
			}

			// The check mark is set only for owned items; otherwise it keeps its previous state.
			if(dii!=null){
				if(dii.isSelected){
					checkMarkIndicator.SetActive(true);
				}
				else{
					checkMarkIndicator.SetActive(false);
				}
			}

			//Add previously defined eventListeners
			if(hasAddedListener==false){
				GameMgr.Instance.GetNotifyMgr().AddListener(NotifyType.ItemUnlocked, this.OnItemUnlocked);
				GameMgr.Instance.GetNotifyMgr().AddListener(NotifyType.ItemSelected, this.OnItemSelected);

				hasAddedListener = true;
			}


		} //end of func InitItem()
		
		void OnEnable(){
			InitItem();
		}
		
		void OnClick(){
			SelectItem();
		}

		public void SelectItem(){
			InitItem(); //perform re-init in case this object is in an active prefab

			itemSelectedIndicator.SetActive(true);

			UICharStoreItemDisplay itemDisplayScript = itemDisplay.GetComponent<UICharStoreItemDisplay> ();
			UICharStoreItemGroup itemGroupScript = itemGroup.GetComponent<UICharStoreItemGroup> ();
			if(itemDisplayScript!=null){
				itemDisplayScript.OnItemSelect(itemInfo);
			}
			if(itemGroupScript!=null){
				itemGroupScript.OnChangeSelectedItem(this);
			}

			if(itemInfo!=null){
				// Spaces are removed, so a product named Red Suit is stored as RedSuit.
				Analytics.AddUserProperty("StoreLastViewed", itemInfo.productName.Replace(" ", string.Empty));
				Analytics.UpdateUserProperties();
			}
		}

		public void OnDeselect(){
			itemSelectedIndicator.SetActive (false);
		}

		public UICharStoreItemGroup GetGroup(){
			if(itemGroup==null)
				return null;
			UICharStoreItemGroup g = itemGroup.GetComponent<UICharStoreItemGroup>();
			return g;
		}
		
		private void OnItemUnlocked(Notify n){
			if(n==null){
				Util.LogError ("UICharStoreItem: OnItemUnlocked: n is null!");
				return;
			}
			// Clears the lock and the gray tint when the notification's entry under key 0 matches
			// this item's id.
			if(n.data[0] == itemInfo.idIAP){
				lockedIndicator.SetActive(false);
				itemSprite.color = Color.white;
			}
		}
		
		/// <summary>
		/// The named item shows its check mark unless isDeselect is set, and other items take the
		/// isDeselect value when the message has no thisDii, when they are not outfits, or when
		/// they are sentai outfits sharing the skin of the message's item. For example, a message
		/// with thisDii and no isDeselect hides the mark on other non-outfit entries and on
		/// same-skin sentai outfits, and leaves other outfits as they were.
		/// </summary>
		private void OnItemSelected(Notify n){

			if(n==null)
				return;

			if(n.data==null)
				return;

			if(!n.data.ContainsKey(0))
				return;

			bool isShow = true;
			bool isThisOutfitEquipped = false;
			bool isDeselect = false;

			DataInventoryItem dii = null;

			if(n.data.ContainsKey("thisDii")){
				// isShow becomes false only when the message carries thisDii and this item is a
				// sentai or minion outfit.
				isShow = (itemInfo.type == ResourcesStore.Type.IAP_SentaiOutfit || itemInfo.type == ResourcesStore.Type.IAP_MinionOutfit) == false;
			}

			if(!isShow){
				dii = n.data["thisDii"] as DataInventoryItem;
				if(itemInfo.type == ResourcesStore.Type.IAP_SentaiOutfit){
					isThisOutfitEquipped = (dii.GetItemInfo().sentaiSkinPref == itemInfo.sentaiSkinPref);
				}else if(itemInfo.type == ResourcesStore.Type.IAP_MinionOutfit){
					// With thisDii present, minion outfits are never treated as equipped, so they
					// change only when named directly.
					isThisOutfitEquipped = false;
				}
			}
			if(n.data.ContainsKey("isDeselect")){
				isDeselect = (bool)n.data["isDeselect"];
			}

			if(n.data[0] == itemInfo.idIAP){
				checkMarkIndicator.SetActive(!isDeselect);
			}else if(isShow || isThisOutfitEquipped){
				checkMarkIndicator.SetActive(isDeselect);
			}

		}
		
		/// <summary>
		/// Fills missing references from the children named ItemThumbnail, ItemSelectedIndicator,
		/// Locked and Selected, and requires itemDisplay and a non-empty iapID. It falls back to
		/// the parent as itemGroup, so GetGroup and SelectItem find the group there.
		/// </summary>
		private bool CheckForNullValues(){
			if(iapID.Length==0) {
				return false;
			}
			
			if(itemThumbnail==null){
				itemThumbnail = this.transform.FindChild("ItemThumbnail").gameObject;
				if(itemThumbnail==null){
					return false;
				}
			}
			
			if(itemSelectedIndicator==null){
				itemSelectedIndicator = this.transform.FindChild("ItemSelectedIndicator").gameObject;
				
				if(itemSelectedIndicator==null){
					return false;
				}
			}
			
			if(lockedIndicator==null){
				lockedIndicator = this.transform.FindChild("Locked").gameObject;
				if(lockedIndicator==null){
					return false;
				}
			}
			
			if(checkMarkIndicator==null){
				checkMarkIndicator = this.transform.FindChild("Selected").gameObject;
				if(checkMarkIndicator==null){
					return false;
				}
			}

			if(itemDisplay==null){
				return false;
			}
			
			if(itemGroup==null){
				itemGroup = this.transform.parent.gameObject;
			}
			
			return true;
		}
	}

}
