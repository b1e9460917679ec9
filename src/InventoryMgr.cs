namespace LORVINEX {
	 
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class InventoryMgr {

		// The full list of items owned by the player
		private List<DataInventoryItem> inventory;
		private ResourcesStore store;
		private ResourcesStore.Info[] storeList;


		//raw string obtained from PlayerPrefs (all items)
		private string rawInventoryString;
		//raw string after being split by TYPE_SEPARATOR "#"
		private string[] typeInventoryStringArr;

		//raw string obtained from PlayerPrefs (equipped/selected)
		private string rawSelectedString;
		//raw string after being split by NAME_SEPARATOR ";"
		private string[] parsedSelectedStringArr;

		/// <summary>
		/// The saved inventory string groups ids by store type in enum order. Each id ends with ";"
		/// and each type group ends with "#". For example, with three types where type 0 owns a and
		/// b and type 2 owns c, the string is "a;b;##c;#". The trailing separators give empty
		/// entries when split, and the parsing loops skip those.
		/// </summary>
		private readonly string[] TYPE_SEPARATOR = { "#" };
		private readonly string[] NAME_SEPARATOR = { ";" };

		private bool hasLoadedInventoryFromPrefs = false;

		private DataComics dataComics;
		private DataLevelRewards dataLevelRewards;
		private DataScreenshotRewards dataScreenshotRewards;

		public InventoryMgr(ResourcesStore storeArg) {

			if(ReloadStore(storeArg)) {
				Util.Log("InventoryMgr: Successfully instantiated!");

				NotifyMgr nm = GameMgr.Instance.GetNotifyMgr();
				if(nm != null) {
					nm.AddListener(NotifyType.PlayerLevelUp, OnLevelUp);
					nm.AddListener(NotifyType.PlayerPrefsReset, OnPlayerPrefsReset);
					nm.AddListener(NotifyType.ScreenshotShareSuccess, OnScreenshotShare);
				}

				hasLoadedInventoryFromPrefs = false;
			} else {
				Util.LogError("InventoryMgr: Failed to instantiate!");
			}
		}

		/// <summary>
		/// Copies the store infos into an array used for every lookup by id. Each reload also
		/// clears the saved run-distance mod list.
		/// </summary>
		public bool ReloadStore(ResourcesStore storeArg) {
			store = storeArg;

			if(store == null) {
				Util.LogError("InventoryMgr: Store not found wtf aborting");
				return false;
			}

			int counter = 0;
			storeList = new ResourcesStore.Info[store.infos.Count];
			foreach(ResourcesStore.Info s in store.infos) {
				storeList[counter] = s;
				counter++;
			}
			// This runs on every store reload, so run-distance mods granted earlier are wiped
			// here.
			ResetAllRunDistanceMods();
			Util.Log("InventoryMgr: ReloadStore success!");
			return true;
		}

		/// Gets the user's inventory from PlayerPrefs to generate this InventoryMgrs full list
		public bool LoadInventoryFromPrefs() {

			Util.LogDebug(StackTraceUtility.ExtractStackTrace());

			UserDataMgr udm = GameMgr.GetUDM();
			if(udm == null) { 
				Util.Log("InventoryMgr: UDM not found! Aborting reload");
				return false;
			}

			rawInventoryString = null;
			rawInventoryString = udm.GetString("InventoryMgrList", "");
			Util.LogDebug("InventoryMgr: LoadInventoryFromPrefs: rawInventoryString: " + rawInventoryString);
			
			//	;	separator between the item ids of one type
			//	#	separator for next type

			if(rawInventoryString.Length == 0) {
				Util.Log("InventoryMgr: string list in UDM is empty! first load?");
				//Create the empty string list of correct size
				int numberOfTypes = System.Enum.GetNames(typeof(ResourcesStore.Type)).Length;
				typeInventoryStringArr = new string[numberOfTypes];
				for(int i = 0; i < numberOfTypes; i++) {
					typeInventoryStringArr[i] = TYPE_SEPARATOR[0];
				}
			} else {
				//Initialize and split this appropriately
				typeInventoryStringArr = rawInventoryString.Split(TYPE_SEPARATOR, System.StringSplitOptions.None);
			}
			inventory = null;
			inventory = new List<DataInventoryItem>();
			
			//Go through each item in the items type string arr
			for(int i = 0; i < typeInventoryStringArr.Length; i++) {
				//Split the string into array at each ";" representing an item
				string[] splitted = typeInventoryStringArr[i].Split(NAME_SEPARATOR, System.StringSplitOptions.None);

				//Go through 'splitted' and find the associated info in the store to add to our list
				for(int j = 0; j < splitted.Length; j++) {
					// Each saved id is matched to its store entry by idIAP. Only the first match
					// is used.
					for(int k = 0; k < storeList.Length; k++) {
						if(storeList[k].idIAP == splitted[j]) {
							inventory.Add(new DataInventoryItem(storeList[k]));
							break;
						}
					}
				}
			}

			//Get the selected/equipped/etc
			rawSelectedString = null;
			rawSelectedString = udm.GetString("InventorySelectedList", "");
			if(rawSelectedString == null) {
				Util.LogError("InventoryMgr: LoadInventoryFromPrefs: GetString error! aborting");
				return false;
			}

			parsedSelectedStringArr = null;
			if(rawSelectedString.Length == 0) {
				Util.LogDebug("InventoryMgr: no items selected/equipped/etc! either this is first run or something's wrong!");
				parsedSelectedStringArr = new string[0];
			} else {
				parsedSelectedStringArr = rawSelectedString.Split(NAME_SEPARATOR, System.StringSplitOptions.None);
			}

			//Go through the selected string and set those in our full list to selected
			foreach(string iapIDString in parsedSelectedStringArr) {
				// The loop counter lives outside the loop so that reaching inventory.Count means
				// no owned item matched.
				int i = 0;
				for(; i < inventory.Count; i++) {
					if(iapIDString == inventory[i].GetIAPID()) {
						inventory[i].isSelected = true;
						break;
					}
				}
				if(i == inventory.Count) {
					Util.LogDebug("InventoryMgr: a selected/equipped/etc item (iapID " + iapIDString + ") was not found in the inventory! ignoring");
				}
			}

			//Check if there are new items not in the inventory
			hasLoadedInventoryFromPrefs = true;
			Util.Log("InventoryMgr: LoadInventoryFromPrefs success!");
			DataInventoryItem tempItemToAdd = null;
			bool doSave = false;

			foreach(ResourcesStore.Info si in storeList) {
				if(si.isUnlocked == true) {
					if(IsInInventory(si.idIAP) == false) {
						tempItemToAdd = new DataInventoryItem(si);
						// No save per item here. A single SaveViaUDM at the end writes every
						// granted default.
						AddItem(tempItemToAdd.GetIAPID(), false, false);
						// Sentai outfits are equipped without deselecting others, so several
						// default skins can stay equipped at once. SelectItem deselects by
						// sentaiSkinPref, not by type, for this type. Every other type keeps one
						// selected item.
						bool isASentaiSkin = si.type == ResourcesStore.Type.IAP_SentaiOutfit;
						SelectItem(GetItem(tempItemToAdd.GetIAPID()).GetIAPID(), !isASentaiSkin);
						doSave = true;
					}
				}
			}

			if(doSave == true) {
				SaveViaUDM();
			}
			return true;
		}
		
		//This stuff resets the strings, to be used from inventory alone
		//Useful for when player data resets, but store still here
		private bool ReloadAccessStringsFromInventory() {
			if(hasLoadedInventoryFromPrefs == false) {
				LoadInventoryFromPrefs();
			}

			if(inventory == null) {
				Util.LogError("InventoryMgr: ReloadAccessStringsFromInventory: inventory not yet initialized! aborting");
				return false;
			}

			int numberOfTypes = System.Enum.GetNames(typeof(ResourcesStore.Type)).Length;
			typeInventoryStringArr = new string[numberOfTypes];
			// A type with no items stays null. Appending a null string adds nothing, so that group
			// saves as a bare "#".
			for(int i = 0; i < numberOfTypes; i++)  {
				typeInventoryStringArr[i] = null;
				foreach(DataInventoryItem d in inventory) {
					if((int)d.GetItemType() == i) {
						typeInventoryStringArr[i] += d.GetIAPID();
						typeInventoryStringArr[i] += NAME_SEPARATOR[0];
					}
				}
			}

			rawInventoryString = null;
			int j = 0;
			foreach(string s in typeInventoryStringArr) {
				Util.Log(j + "s = " + s);
				rawInventoryString += s;
				rawInventoryString += TYPE_SEPARATOR[0];
				j++;
			}

			rawSelectedString = null;
			foreach(DataInventoryItem d in inventory) {
				if(d.IsCurrentlySelected()) {
					rawSelectedString += d.GetIAPID();
					rawSelectedString += NAME_SEPARATOR[0];
				}
			}

			if(rawSelectedString != null) {
				parsedSelectedStringArr = rawSelectedString.Split(NAME_SEPARATOR, System.StringSplitOptions.None);
			}

			return true;
		}

		//Defaults duplicate flag to OFF, save to UDM after to TRUE
		public bool AddItem(string iapID) {
			return AddItem(iapID, false, true);
		}

		/// <summary>
		/// The duplicate check reads typeInventoryStringArr, which reflects the last load or save.
		/// It does not see items added earlier with saveToUDMAfter false. With allowDuplicates
		/// true, the same id can appear in the list more than once.
		/// </summary>
		public bool AddItem(string iapID, bool allowDuplicates, bool saveToUDMAfter) {

			if(hasLoadedInventoryFromPrefs == false) {
				LoadInventoryFromPrefs();
			}

			if(iapID.Length == 0) {
				Util.LogError("InventoryMgr: AddItem argument is empty!");
				return false;
			}
			DataInventoryItem itemBeingAdded = null;
			bool found = false;
			foreach(ResourcesStore.Info i in storeList) {
				if(i.idIAP == iapID) {
					itemBeingAdded = new DataInventoryItem(i);
					found = true;
					break;
				}
			}
			if(found == false) {
				Util.LogError("InventoryMgr: AddItem: not found; aborting");
				return false;
			}

			//We checked IAP id is valid, we found it in store. next check if we are allowed to have dupes
			if(allowDuplicates == false) {
				if(typeInventoryStringArr == null) {
					Util.LogError("InventoryMgr: AddItem failed checking duplicate items; aborting");
					return false;
				}
				// The array is indexed by the item type's enum value, so its length must match the
				// number of types.
				string str = typeInventoryStringArr[(int)itemBeingAdded.GetItemType()];
				if(str == null) {
					str = "";	//if the string isn't valid (would be weird) set it to empty string.
				}
				string[] resultSplit = str.Split(NAME_SEPARATOR, System.StringSplitOptions.RemoveEmptyEntries);
				foreach(string s in resultSplit) {
					if(s == iapID) {
						Util.LogError("InventoryMgr: AddItem: tried to add duplicate item with duplicate flag off; aborting");
						return false;
					}
				}
			}

			//Finally time to add
			if(inventory == null) {
				Util.LogError("InventoryMgr: AddItem inventory not initialized! aborting");
				return false;
			}

			inventory.Add(itemBeingAdded);
			//save to udm ?
			if(saveToUDMAfter == true) {
				if(SaveViaUDM() == false) {
					Util.LogError("InventoryMgr: AddItem: save failure!");
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Removes only the first item with this id and saves. Returns false if no owned item has
		/// it.
		/// </summary>
		public bool RemoveItem(string iapID) {

			if(hasLoadedInventoryFromPrefs == false) {
				LoadInventoryFromPrefs();
			}

			if(iapID == null || iapID.Length <= 0) {
				Util.LogError("InventoryMgr: RemoveItem: invalid argument! aborting");
				return false;
			}
			//search thru inventory and remove
			foreach(DataInventoryItem d in inventory) {
				if(d.GetIAPID() == iapID) {
					// The method returns right after Remove, so the foreach never steps past the
					// changed list, which would throw.
					inventory.Remove(d);
					//save and success
					if(SaveViaUDM() == false) {
						return false;
					}
					return true;
				}
			}
			Util.LogError("InventoryMgr: RemoveItem: error! aborting");
			return false;
		}

		public bool IsInInventory(string iapID) {

			if(hasLoadedInventoryFromPrefs == false) {
				LoadInventoryFromPrefs();
			}

			if(string.IsNullOrEmpty(iapID)) {
				Util.LogError("InventoryMgr: IsInInventory: invalid string arg! aborting");
				return false;
			}
			if(inventory == null) {
				Util.LogError("InventoryMgr: IsInInventory: Inventory not yet set up! aborting");
				return false;
			}

			foreach(DataInventoryItem dii in inventory) {
				if(dii.GetIAPID() == iapID) {
					return true;
				}
			}
			return false;
		}

		public bool IsSelected(string iapID) {
			if(hasLoadedInventoryFromPrefs == false) {
				LoadInventoryFromPrefs();
			}
			if(string.IsNullOrEmpty(iapID)) {
				Util.LogError("InventoryMgr: IsSelected: invalid string arg! aborting");
				return false;
			}
			if(inventory == null) {
				Util.LogError("InventoryMgr: IsInInventory: Inventory not yet set up! aborting");
				return false;
			}
			foreach(DataInventoryItem dii in inventory) {
				if(dii.isSelected && dii.GetIAPID() == iapID) {
					return true;
				}
			}
			return false;
		}

		/// Saves inventory to playerprefs from this manager's instance
		public bool SaveViaUDM() {
			if(ReloadAccessStringsFromInventory() == false) {
				Util.LogError("InventoryMgr: SaveViaUDM: error on re-making access strings from inventory! aborting");
				return false;
			}

			//finaly save via udm
			UserDataMgr udm = GameMgr.GetUDM();
			if(udm == null) { 
				Util.LogError("InventoryMgr: SaveViaUDM: UDM not found! aborting");
				return false;
			}
			udm.SetString("InventoryMgrList", rawInventoryString);
			udm.SetString("InventorySelectedList", rawSelectedString);
			Util.LogDebug("InventoryMgr: SaveViaUDM: success!");
			return true;
		}

		/// Obtains player's current full inventory list
		public List<DataInventoryItem> GetInventoryList() {
			if(hasLoadedInventoryFromPrefs == false) {
				LoadInventoryFromPrefs();
			}
			if(inventory == null) {
				return null;
			}
			return inventory;
		}

		public void ResetInventoryAndSave() {
		}
		
		///	Clears the inventory UDM strings
		public void ClearInventoryUDMStrings() {
			UserDataMgr udm = GameMgr.GetUDM();
			if(udm == null) { 
				return;
			}

			rawInventoryString = string.Empty;
			rawSelectedString = string.Empty;

			udm.SetString("InventoryMgrList", rawInventoryString);
			udm.SetString("InventorySelectedList", rawSelectedString);
		}
		
		/// Obtains player's inventory items of the given type (used for store populating)
		public List<DataInventoryItem> GetInventoryList(ResourcesStore.Type type) {
			if(hasLoadedInventoryFromPrefs == false) {
				LoadInventoryFromPrefs();
			}

			List<DataInventoryItem> tempList = new List<DataInventoryItem>();
			foreach(DataInventoryItem d in inventory) {
				if(d.GetItemType() == type) {
					tempList.Add(d);
				}
			}
			return tempList;
		}
		
		///	Obtains the item of the given type currently in use
		public DataInventoryItem GetCurrentlyUsedItem(ResourcesStore.Type type) {
			if(hasLoadedInventoryFromPrefs == false) {
				LoadInventoryFromPrefs();
			}

			if(inventory == null) {
				Util.LogError("InventoryMgr: GetCurrentlyUsedItem: inventory not yet initialized! aborting");
				return null;
			}
			if(parsedSelectedStringArr == null) {
				Util.LogError("InventoryMgr: GetCurrentlyUsedItem: equipped string not yet set! aborting");
				return null;
			}

			//find the item
			foreach(DataInventoryItem dii in inventory) {
				if(dii.GetItemType() != type) {
					continue;
				}
				if(dii.isSelected) {
					Util.LogDebug("InventoryMgr: GetCurrentlyUsedItem: Selected item found!");
					return dii;
				}
			}
			//wow nothing found???
			Util.LogDebug("InventoryMgr: GetCurrentlyUsedItem: no selected item of specified type exists!");
			return null;

		}
		
		/// Gets the specific sentai skin the player has currently selected 
		public DataInventoryItem GetCurrentlyUsedSentaiSkin(SentaiSkinPref sentai) {
			if(hasLoadedInventoryFromPrefs == false) {
				LoadInventoryFromPrefs();
			}

			if(inventory == null) {
				Util.LogError("InventoryMgr: GetCurrentlyUsedSentaiSkin: inventory not yet initialized! aborting");
				return null;
			}

			DataInventoryItem returnItem = null;

			//find the item
			foreach(DataInventoryItem dii in inventory) {
				if(dii.GetItemType() != ResourcesStore.Type.IAP_SentaiOutfit) {
					continue;
				}
				if(sentai != dii.GetItemInfo().sentaiSkinPref) {
					continue;
				}
				//check if this item is currently selected, is not it, ignore it
				if(dii.IsCurrentlySelected() == false) {
					continue;
				}
				//otherwise, we've found it .... keep looking for any other currently selected of this type
				returnItem = dii;
			}
			if(returnItem == null) {
				Util.LogWarning("InventoryMgr: GetCurrentlyUsedSentaiSkin: sentai " + sentai + " not found");
			}
			return returnItem;
		}
		
		// Obtains a DataInventoryItem instance give an ID (not index!)
		public DataInventoryItem GetItem(string iapID) {
			if(hasLoadedInventoryFromPrefs == false) {
				LoadInventoryFromPrefs();
			}

			//first check if actually exist in player's inventory
			if(IsInInventory(iapID) == false) {
				Util.LogError("InventoryMgr: GetItem: item iapID " + iapID + " not found!");
				return null;
			}
			if(inventory == null) {
				return null;
			}
			foreach(DataInventoryItem dii in inventory) {
				if(dii.GetIAPID() == iapID) {
					return dii;
				}
			}
			return null;
		}
		
		/// Selects the item with give iapID (deselects others of the same type)
		public bool SelectItem(string iapID) {
			return SelectItem(iapID, true);
		}
		public bool SelectItem(string iapID, bool willDeselectOthersOfSameType) {
			if(hasLoadedInventoryFromPrefs == false) {
				LoadInventoryFromPrefs();
			}

			if (string.IsNullOrEmpty(iapID)) {
				return false;
			}
			if(inventory == null) {
				return false;
			}
			if(IsInInventory(iapID) == false) {
				return false;
			}
			DataInventoryItem dii = GetItem(iapID);
			if(willDeselectOthersOfSameType) {
				bool isSameSentai = false, isSentaiOutfit = false;
				// Sentai outfits only compete with outfits of the same sentaiSkinPref. Every other
				// type keeps a single selected item.
				isSentaiOutfit = (dii.GetItemType() == ResourcesStore.Type.IAP_SentaiOutfit);
				if(!isSentaiOutfit) {
					foreach(DataInventoryItem d in inventory) {
						//ignore stuff that's definitely not the same
						if(d.GetItemType() != dii.GetItemType()) {
							continue;
						}
						//if its currently selected, lets deselect it
						if(d.IsCurrentlySelected()) {
							d.isSelected = false;
						}
					}
				} else {
					foreach(DataInventoryItem d in inventory) {
						//ignore stuff that's definitely not the same
						if(d.GetItemType() != dii.GetItemType()) {
							continue;
						}
						isSameSentai = (dii.GetItemType() == ResourcesStore.Type.IAP_SentaiOutfit) && 
							(d.GetItemInfo().sentaiSkinPref == dii.GetItemInfo().sentaiSkinPref);
						if(isSameSentai) {
							d.isSelected = false;
						}
					}
				}
			}
			foreach(DataInventoryItem d in inventory) {
				if(d.GetIAPID() == iapID) {
					d.isSelected = true;
					// Character items also write the ground and sky runner names read by other
					// systems.
					if(d.GetItemType() == ResourcesStore.Type.IAP_Char) {
						//needed for the heroes
						SetHeroBasedOn(d);
					}
					return true;
				}
			}
			//should not have hit this
			return false;
		}

		/// Deselects the item with given ID
		public bool DeselectItem(string iapID) {
			if(hasLoadedInventoryFromPrefs == false) {
				LoadInventoryFromPrefs();
			}

			if (string.IsNullOrEmpty(iapID)) {
				return false;
			}
			if(inventory == null) {
				return false;
			}
			if(IsInInventory(iapID) == false) {
				return false;
			}
			if(IsSelected(iapID) == false) {
				return false;
			}
			DataInventoryItem dii = GetItem(iapID);
			foreach(DataInventoryItem d in inventory) {
				if(d.GetIAPID() == iapID) {
					d.isSelected = false;
					return true;
				}
			}
			//should not have hit this
			return false;
		}

		/// <summary>
		/// Stores both prefab names with "Runner" removed, for example "FooRunner" becomes "Foo".
		/// Nothing is written unless a store entry with this id has both prefabs.
		/// </summary>
		private bool SetHeroBasedOn(DataInventoryItem dii) {
			if(dii == null) {
				Util.LogError("InventoryMgr: SetHeroBasedOn: item passed is null!");
				return false;
			}
			if(dii.GetItemType() == ResourcesStore.Type.IAP_Char) {
				UserDataMgr udm = GameMgr.GetUDM();
				if(udm == null) {
					return false;
				}
				if(storeList == null) {
					return false;
				}

				string iapID = dii.GetIAPID();
				string myRunnerName = "";
				string myVehicleName = "";

				foreach(ResourcesStore.Info s in storeList) {
					if(s.idIAP != iapID) {
						continue;
					}
					if(s.runnerPrefab == null) {
						continue;
					}
					if(s.vehiclePrefab == null) {
						continue;
					}
					myRunnerName = s.runnerPrefab.name.Replace("Runner", "");
					myVehicleName = s.vehiclePrefab.name.Replace("Runner", "");
				}

				if(string.IsNullOrEmpty(myRunnerName)) {
					return false;
				}
				if(string.IsNullOrEmpty(myVehicleName)) {
					return false;
				}
				//Save the Hero Name from iap id
				udm.SetString("CurrentRunnerGround", myRunnerName);
				udm.SetString("CurrentRunnerSky", myVehicleName);
				return true;
			}

			Util.LogError("InventoryMgr: SetHeroBasedOn: invalid item type!");
			return false;

		}

		public bool HaveCoinDoubler() {
			return IsInInventory("com.altitude.lorvinex.coindoubler");
		}

		/// <summary>
		/// The saved mod list is a ";" joined set of kaiju names. Matching is exact, and empty
		/// entries from the separators never equal a non-null name.
		/// </summary>
		public bool HasRunDistanceMod(DataRobotFight kaiju) {
			//null checks
			if(kaiju == null) {
				return false;
			}
			if(kaiju.kaijuName == null) {
				return false;
			}
			UserDataMgr udm = GameMgr.GetUDM();
			if(udm == null) {
				return false;
			}
			//if string empty, no mods
			string haveStr = udm.GetString("HasRunDistanceMod", "");
			if(string.IsNullOrEmpty(haveStr)) {
				return false;
			}

			//otherwise split
			string[] splitted = haveStr.Split(NAME_SEPARATOR, System.StringSplitOptions.None);
			//compare the names
			foreach(string s in splitted) {
				if(kaiju.kaijuName == s) {
					return true;
				}
			}
			//not found
			return false;
		}

		private void ResetAllRunDistanceMods() {
			UserDataMgr udm = GameMgr.GetUDM();
			if(udm == null) {
				return;
			}
			udm.SetString("HasRunDistanceMod", string.Empty);
			Util.Log("InventoryMgr: run distance mods reset");
		}

		/// <summary>
		/// Adding to the list appends ";" plus the name, so adding Foo to an empty list gives
		/// ";Foo". Removing rebuilds the list with a trailing ";" after each kept entry, so
		/// removing Foo from "A;Foo" gives "A;". Adding a name that is present, or removing one
		/// that is absent, only logs a warning.
		/// </summary>
		private void SetRunDistanceModExistenceTo(bool doesExist, DataRobotFight kaiju) {

			Util.Log("SetRunDistanceModExistenceTo: " + doesExist + ", " + kaiju.kaijuName);
			//null checks
			if(kaiju == null) {
				return;
			}
			if(string.IsNullOrEmpty(kaiju.kaijuName)) {
				return;
			}
			UserDataMgr udm = GameMgr.GetUDM();
			if(udm == null) {
				return;
			}

			string haveStr = udm.GetString("HasRunDistanceMod", "");
			string[] splitted = haveStr.Split(NAME_SEPARATOR, System.StringSplitOptions.None);
			string searched = null;

			//setting to true case
			if(doesExist) {
				//check if already in our list and warn if so
				foreach(string s in splitted) {
					if(s == kaiju.kaijuName) {
						Util.LogWarning("InventoryMgr: SetRunDistanceModExistenceTo: " + kaiju.kaijuName + " is already set to " + doesExist);
						return;
					}
				}
				//otherwise add it
				searched = kaiju.kaijuName;
			
			} else {
				//FALSE case
				//check if its in our list ergo need to be removed
				foreach(string s in splitted) {
					if(s == kaiju.kaijuName) {
						searched = kaiju.kaijuName;	//found the name, set to be removed
						break;
					}
				}
			}
			if(doesExist == false && string.IsNullOrEmpty(searched)) {
				//remove case and we didn't find anything to remove
				Util.LogWarning("InventoryMgr: SetRunDistanceModExistenceTo: " + kaiju.kaijuName + " " + "is not in list of run distance modded kaiju!");
				return;
			}

			string reconstructed = null;
			if(doesExist) {
				//simple add to the last
				reconstructed = haveStr + NAME_SEPARATOR[0] + searched;
			} else {
				//basically throw everything in "reconstructed" except searched
				foreach(string s in splitted) {
					if(s == kaiju.kaijuName) {
						//skip this entry
						continue;
					}
					reconstructed += s;
					reconstructed += NAME_SEPARATOR[0];
				}
			}

			udm.SetString("HasRunDistanceMod", reconstructed);
			Util.Log("InventoryMgr: " + reconstructed);
		}

		//---------------------------------------------------------------------------------------
		//		Notifs
		
		private void OnLevelUp(Notify _n) {
			Util.LogDebug("InventoryMgr: OnLevelUp");

			UserDataMgr udm = GameMgr.GetUDM();
			if(udm == null) {
				return;
			}
			int currentLevel = udm.GetInt("PlayerLevel", 0);
			if(currentLevel == 0) {
				return;
			}

			DataLevelRewards.Info infoOfReward = GetLevelReward(currentLevel);
			if(infoOfReward == null) {
				return;
			}
			GetRewardContent(infoOfReward);
		}

		
		private void OnScreenshotShare(Notify _n) {
			Util.LogDebug("InventoryMgr: OnLevelUp");

			UserDataMgr udm = GameMgr.GetUDM();
			if(udm == null) {
				return;
			}
			// A reward fires only when the share count exactly equals a reward's requirement. A
			// count of zero is ignored.
			int currentScreenshots = udm.GetInt("ScreenshotsTaken", 0);
			if(currentScreenshots == 0) {
				return;
			}

			Analytics.AddUserProperty("ScreenshotsTaken", currentScreenshots.ToString());
			Analytics.UpdateUserProperties();

			GameStateMgr gsm = GameMgr.Instance.GetGameStateMgr();
			Analytics.EventDataBegin();
			Analytics.EventSetName("complete.facebook.screenshot");
			Analytics.EventAddData("playerlevel", udm.GetPlayerLevel().ToString());
			if(gsm != null) {
				Analytics.EventAddData("level", udm.GetString("CurrentKaijuTarget", string.Empty) + "." + gsm.GetCurrentStateName());
			}
			Analytics.EventDataEnd();


			DataScreenshotRewards.Info infoOfReward = GetScreenshotReward(currentScreenshots);
			if(infoOfReward == null) {
				return;
			}
			// The prompt is shown only when the reward was applied.
			if(GetRewardContent(infoOfReward)) {
				//Show UI, pass this info
				Hashtable table = new Hashtable();
				table["rewardinfo"] = infoOfReward;
				GameMgr.Instance.GetUIMgr().ShowUI("UIRewardPrompt", table);
			}
		}

		//watch out if the player data resets!
		private void OnPlayerPrefsReset(Notify _n) {
			//reset the hasload flag so we import again
			hasLoadedInventoryFromPrefs = false;
			//and reset the udm strings
			ClearInventoryUDMStrings();

			//lastly, rebuild the access strings
			bool b = ReloadAccessStringsFromInventory();
			Util.LogDebug("OnPlayerPrefsReset: ReloadAccessStringsFromInventory " + b);
		}

		/// <summary>
		/// Adds auto-unlock items whose unlock level equals this exact level. Items already owned
		/// are skipped.
		/// </summary>
		private void UnlockItem(int level) {
			foreach(ResourcesStore.Info si in storeList) {
				if(si.isAutoUnlock == false) {
					continue;
				}
				if(si.levelAutoUnlock != level) {
					continue;
				}
				//found one, try to add item
				if(IsInInventory(si.idIAP) == false) {
					AddItem(si.idIAP);
				}
			}
		}
		 
		/// <summary>
		/// Convert.ToInt32 throws on reward values that are not numeric. StoreItem rewards report
		/// success even when AddItem refuses the item. Unknown reward types return false.
		/// </summary>
		private bool GetRewardContent(DataLevelRewards.RewardInfo rewardInfo) {
			NotifyMgr nm = GameMgr.Instance.GetNotifyMgr();
			if(nm == null) {
				return false;
			}
			if(rewardInfo == null) {
				return false;
			}

			UserDataMgr udm = GameMgr.GetUDM();
			bool returnVal = true;
			switch(rewardInfo.GetRewardType()) {
				case DataLevelRewards.RewardType.Gems:
					int gemsToEarn = System.Convert.ToInt32(rewardInfo.GetRewardValue());
					udm.EarnedGems(gemsToEarn, rewardInfo.GetLocName(), "LevelReward");
					break;
				case DataLevelRewards.RewardType.Coins:
					int coinsToEarn = System.Convert.ToInt32(rewardInfo.GetRewardValue());
					udm.AddCoins(coinsToEarn);
					break;
				case DataLevelRewards.RewardType.RobotHP:
					int hpReward = System.Convert.ToInt32(rewardInfo.GetRewardValue());
					udm.AddInt("RobotPlayerHP", hpReward, false);
					break;
				case DataLevelRewards.RewardType.RobotDamage:
					int damageReward = System.Convert.ToInt32(rewardInfo.GetRewardValue());
					udm.AddInt("RobotPlayerDamage", damageReward, false);
					break;
				case DataLevelRewards.RewardType.RobotSkill:
					UnlockRobotAttack(rewardInfo.GetRewardValue());
					break;
				case DataLevelRewards.RewardType.RunDistanceMod:
					if(string.IsNullOrEmpty(rewardInfo.GetRewardValue())) {
						return false;
					}
					//search DataRobotFight for a kaijuName like this.
					DataRobotFight[] df = GSRobot.GetFights();
					if(df == null) {
						return false;
					}
					DataRobotFight d = null;
					string searchedKaijuName = rewardInfo.GetRewardValue();
					foreach(DataRobotFight dd in df) {
						if(dd.kaijuName == searchedKaijuName) {
							d = dd;
							break;
						}
					}
					if(d == null) {
						Util.LogWarning("InventoryMgr: GetRewardContent: RunDistanceMod: kaijuName " + searchedKaijuName + " not found! aborting");
						return false;
					}
					SetRunDistanceModExistenceTo(true, d);
					break;
				case DataLevelRewards.RewardType.StoreItem:
					AddItem(rewardInfo.GetRewardValue());
					break;
				default:
					returnVal = false;
					break;
			}
			return returnVal;
		}

		/// <summary>
		/// Finds a child object named attackName under the robot and marks its attack owned. If
		/// nothing is found, nothing changes.
		/// </summary>
		private void UnlockRobotAttack(string attackName) {
			DataRobotMode robot = GSRobot.GetDataRobotMode();
			if(robot != null) {
				DataRobotAttack foundAttack = null;
				GameObject foundGO = Util.Find(robot.gameObject, attackName);
				if(foundGO != null) {
					foundAttack = foundGO.GetComponent<DataRobotAttack>(); 
				}
				if(foundAttack != null && foundAttack.info != null) {
					InfoRobotAttack irba = foundAttack.info;
					if(!irba.IsOwnedByPlayer()) {
						irba.SetOwnedByPlayer(true);
					}
				}
			}
		}

		public List<DataComics.Info> GetComicsInfo() {
			if(dataComics == null) {
				dataComics = Resources.Load<DataComics>("DataComics");
			}
			if(dataComics != null && dataComics.itemSet != null) {
				return dataComics.itemSet;
			}
			return null;
		}
		public List<DataLevelRewards.Info> GetLevelRewards() {
			if(dataLevelRewards == null) {
				dataLevelRewards = Resources.Load<DataLevelRewards>("DataLevelRewards");
			}
			// A failed remote update is only logged, so the asset's bundled rewards are still
			// returned.
			try {
				dataLevelRewards.UpdateSwrveDataLevelRewards();
			} catch (Exception) {
				Util.LogWarning("unable to load level rewards from swrve");
			}
			
			if(dataLevelRewards != null && dataLevelRewards.infoSet != null) {
				return dataLevelRewards.infoSet;
			}
			return null;
		}

		public List<DataScreenshotRewards.Info> GetScreenshotRewards() {
			if(dataScreenshotRewards == null) {
				dataScreenshotRewards = Resources.Load<DataScreenshotRewards>("DataScreenshotRewards");
			}
			if(dataScreenshotRewards != null && dataScreenshotRewards.infoSet != null) {
				return dataScreenshotRewards.infoSet;
			}
			return null;
		}

		//given current level, find its reward info
		public DataLevelRewards.Info GetLevelReward(int level) {
			foreach (DataLevelRewards.Info i in GetLevelRewards()) {
				if(i.GetLevelReq() == level) {
					return i;
				}
			}
			return null;
		}

		public DataScreenshotRewards.Info GetScreenshotReward(int shareReq) {
			foreach (DataScreenshotRewards.Info i in GetScreenshotRewards()) {
				if(i.GetShareReq() == shareReq) {
					return i;
				}
			}
			return null;
		}
	}

	public class Notify {

		public NotifyType type;
		public object sender;
		public Hashtable data;

		/// <summary>
		/// Every constructor except the last gives an empty table, so data is non-null unless a
		/// null table is passed to the last one.
		/// </summary>
		public Notify() {
			type = NotifyType.Null;
			sender = null;
			data = new Hashtable();
		}

		public Notify(NotifyType _type, object _sender) {
			type = _type;
			sender = _sender;
			data = new Hashtable();
		}

		public Notify(NotifyType _type, object _sender, Hashtable _data) {
			type = _type;
			sender = _sender;
			data = _data;
		}
	}
}
