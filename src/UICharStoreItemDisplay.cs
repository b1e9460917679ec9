using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace LORVINEX
{
	/// <summary>
	/// A dynamic display for the item that is currently selected in the store in UIStoreChar.
	/// 
	/// REQUIRED
	/// <li> UI labels for the name of the item (lblName), trivia or description of the item (lblDescription), 
	/// and the level the item can be unlocked if the user has insufficient.
	/// <li> 3 buttons that represent the 3 states a store item can be. One is shown at a time.
	/// Uses UIButtons - is buyBtnObj, buyUnlockBtnObj, and selectBtnObj.
	/// <li> 1 state indicator for when the user selected an item.
	/// <li> 1 indicator for the item with the best value. Combine with a button if want to be fancy.
	/// </summary>
	public class UICharStoreItemDisplay : ALTBehaviour
	{
		/// <summary>
		/// indicates the string to put before the lvl number
		/// </summary>
		[Tooltip("indicates the string to put before the lvl number")]
		public string levelPrefix = "Lvl";
		public UILabel lblName;
		public UILabel lblDescription;
		public UILabel lblUnlockLevel;
		public UILabel lblPriceBuy;
		public UILabel lblPriceBuyUnlock;
		public UILabel lblUnlocksAt;

		// buttons:
		// Buy = when item is not in inventory and cannot be unlocked
		// BuyUnlock = when item is not in inventory, but can be unlocked by leveling up
		// Select = when item is in inventory already but is not selected
		// SelectedIndicator = when item is selected
		public GameObject buyBtnObj;
		public GameObject buyUnlockBtnObj;
		public GameObject selectBtnObj;
		public GameObject selectedIndicatorObj;
		
		public GameObject bestValueObj;
		public GameObject unlocksAtBurstObj;
		public GameObject callToActionObj;
			
		public GameObject portraitObj;
		public GameObject portraitBGObj;

		[Header("Texts")]
		public string buyUnlockText = "Purchase at";
		public string autoUnlockText = "Unlocks at";
		public string comingSoonText = "Coming soon!";
		public string sentaiSkinBurstText = "Unlocks with";
		public string sentaiSkinActionPreText = "Purchase";
		public string sentaiSkinActionPostText = "to unlock this cool skin!";
		[Tooltip("Please do not use space as delimiter")]
		public char sentaiSkinActionDelimiter = '_';

		[Header("Loc Texts")]
		public bool useLocText = true;
		public string locBuyUnlockText = "UIStoreCharacter/UnlockLevelUp";
		public string locAutoUnlockText = string.Empty;
		public string locComingSoonText = "UIStoreCharacter/Coming_Soon";
		public string locSentaiSkinBurstText = string.Empty;
		public string locSentaiSkinActionPreText = "UIStoreCharacter/PurchaseFirst";
		public string locSentaiSkinActionPostText = "UIStoreCharacter/PurchaseFirst";

		public Font ttfFont;
		public UIFont nguiFont;
		
		private UISprite defaultThumbnail;
		
		public Vector3 heroSpriteRescale = new Vector3(0.55f, 0.55f, 0.55f);
		private Camera heroSpriteCamera;
		private GameObject heroLockedIcon;
		private bool hasPreloadedHeroSprites = false;
		private List<HeroSpriteContainer> heroSprites;
		private HeroSpriteContainer minionSprite;

		[Tooltip("attach the first item to be displayed here; null means no first selection")]
		public GameObject firstItem;

		// cached data
		private ResourcesStore.Info buyInfo;
		private DataInventoryItem currItem;
		private int playerLevel;
		private int playerCoins;
		private int playerGems;
		
		private HeroSpriteContainer currHeroSpriteContainer;
		private HeroSpriteContainer prevHeroSpriteContainer;
		private GameObject currHSCObj;

		private bool hasInitialized = false;
		private bool hasInitFirstItem = false;

		private string pricePrefix;
		private string priceSuffix;
		private float itemPrice;

		private AudioClip clipBeforeComics;

		/// <summary>
		/// prepares the display for use; this includes notification registry and various inits necessary.
		/// call this on OnTransition / OnShow
		/// </summary>
		public void InitDisplay(Camera heroCamArg)
		{
			if (heroCamArg == null) { return; }

			// Only the first non-null camera is kept. Later calls just need a non-null argument.
			if (heroSpriteCamera == null)
			{
				heroSpriteCamera = heroCamArg;
			}

			CacheUserData();

			NotifyMgr notifyMgr = GameMgr.Instance.GetNotifyMgr();
			if (notifyMgr == null) { return; }
			// The listener is added on every call, including repeat calls after initialization.
			// OnHide removes it, so calls should be paired with OnHide.
			notifyMgr.AddListener(NotifyType.UIComicsClicked, OnComicsClicked);

			// Later calls skip the lookup and preload below and only reselect the last shown item.
			if (hasInitialized) 
			{
				ActivateLastItem();
				return;
			}

			Transform heroLockedIconTransform = heroSpriteCamera.transform.FindChild("HeroLocked");
			if (heroLockedIconTransform == null) 
			{
				Util.LogWarning("HeroLocked gameobject not found in HeroSpriteCamera; aborting");
				return;
			}
			heroLockedIcon = heroLockedIconTransform.gameObject;

			if (heroLockedIcon == null) { return; }

			if (PreloadHeroSprites() == false)
			{
				Util.LogWarning("UICharStoreItemDisplay: hero sprite preload problem");
				return;
			}
			
			if (useLocText)
			{
				string locSentaiUnlocks = Util.GetLoc(locBuyUnlockText);
				string locSentaiAutoUnlocks = Util.GetLoc(locAutoUnlockText);
				string locComingSoon = Util.GetLoc(locComingSoonText);
				string locSentaiBurst = Util.GetLoc(locSentaiSkinBurstText);

				// A default text is only replaced when the lookup returns something other than the
				// key itself, so a missing entry keeps the inspector text.
				if (locSentaiUnlocks != locBuyUnlockText) { buyUnlockText = Util.GetLoc(locBuyUnlockText); }
				if (locComingSoon != locComingSoonText) { comingSoonText = Util.GetLoc(locComingSoonText); }
				if (locSentaiBurst != locSentaiSkinBurstText) { sentaiSkinBurstText = Util.GetLoc(locSentaiSkinBurstText); }

				string sentaiActions = Util.GetLoc(locSentaiSkinActionPreText);
				// Expects one localized string holding both halves. For example "Purchase_to
				// unlock" yields pre "Purchase" and post "to unlock". With no delimiter present,
				// the inspector texts stay.
				string[] sentaiActionPre_Post = sentaiActions.Split(this.sentaiSkinActionDelimiter);
				if (sentaiActionPre_Post.Length > 1)
				{
					sentaiSkinActionPreText = sentaiActionPre_Post[0].Trim();
					sentaiSkinActionPostText = sentaiActionPre_Post[1].Trim();
				}
			}
			
			// This is only set when every step above succeeded, so a failed preload is retried on
			// the next call.
			hasInitialized = true;
		}

		/// <summary>
		/// Call this immediately after a corresponding InitDisplay()
		/// </summary>
		public void InitFirstItem()
		{
			// The first item is selected once per component lifetime. After that, the last viewed
			// item is restored.
			if (firstItem != null && hasInitFirstItem == false) 
			{
				firstItem.SendMessage("SelectItem");
				hasInitFirstItem = true;
			}
			else 
			{
				ActivateLastItem();
			}
		}

		/// <summary>
		/// example usage is when the store was left
		/// </summary>
		private void ActivateLastItem()
		{
			if (buyInfo == null) { return; }

			if (firstItem != null)
			{
				UICharStoreItem charItem = firstItem.GetComponent<UICharStoreItem>();
				if (charItem == null) { return; }
				UICharStoreItemGroup group = charItem.GetGroup(); // ref the group of the item; i.e. char / action fig group
				// Looks up the item matching the last shown buyInfo within the same group as
				// firstItem.
				charItem = group.GetItemInGroup(buyInfo.idIAP);
				if (charItem == null) { return; }
				charItem.SelectItem();
			}
		}

		/// <summary>
		/// cache user data for speedier operations
		/// </summary>
		void CacheUserData()
		{
			// The cast to int assumes the stored values fit in an int.
			playerLevel = (int) GameMgr.GetUDM().GetInt("PlayerLevel", 0);
			playerCoins = (int) GameMgr.GetUDM().GetInt("TotalCoins", 0);
			playerGems = (int) GameMgr.GetUDM().GetInt("TotalGems", 0);
		}

		public void OnHide()
		{
			NotifyMgr notifyMgr = GameMgr.Instance.GetNotifyMgr();
			if (notifyMgr == null) { return; }
			notifyMgr.RemoveListener(NotifyType.UIComicsClicked, OnComicsClicked);

			if (heroSprites != null)
			{
				foreach (HeroSpriteContainer hsc in heroSprites)
				{
					hsc.Deactivate();
				}
			}

			if (currHeroSpriteContainer != null) { currHeroSpriteContainer.Deactivate(); }

			NGUITools.SetActive(buyBtnObj, false);
			NGUITools.SetActive(buyUnlockBtnObj, false);
			NGUITools.SetActive(selectBtnObj, false);
			NGUITools.SetActive(selectedIndicatorObj, false);
			NGUITools.SetActive(bestValueObj, false);
			NGUITools.SetActive(unlocksAtBurstObj, false);
			NGUITools.SetActive(callToActionObj, false);
		}
		
		/// <summary>
		/// due to tk2d limitations with multi camera and sprite toggling,
		/// all hero sprites should be preloaded, and
		/// positioned in front of the chosen hero sprite camera
		/// </summary>
		private bool PreloadHeroSprites()
		{
			ResourcesStore store = Resources.Load<ResourcesStore>("Store");
			if (store == null) 
			{
				Util.LogError("UICharStoreItemDisplay: unable to load Store.asset, aborting");
				return false;
			}

			heroSprites = new List<HeroSpriteContainer>();

			foreach (ResourcesStore.Info info in store.infos)
			{
				// One container is built per hero or sentai outfit, but a single shared container
				// serves all minion outfits and is re-skinned on selection.
				if (info.type == ResourcesStore.Type.IAP_Char || info.type == ResourcesStore.Type.IAP_SentaiOutfit)
				{
					if (heroSpriteCamera == null) { return false; }
					HeroSpriteContainer hsc = new HeroSpriteContainer(info, heroSpriteCamera);
					if (hsc == null) { return false; }
					heroSprites.Add(hsc);
					
					GameObject heroGO = hsc.GetSpriteInstance();
					if (heroGO == null) { continue; }
				}
				else if (info.type == ResourcesStore.Type.IAP_MinionOutfit)
				{
					if (minionSprite == null)
					{
						if (heroSpriteCamera == null) { return false; }
						
						minionSprite = new HeroSpriteContainer(info, heroSpriteCamera);
						if (minionSprite == null) { return false; }

						Util.LogWarning("Init minion in hero sprite camera");
					}
				}
				
			}

			hasPreloadedHeroSprites = true;
			return true;
		}
		
		/// <summary>
		/// notification to be sent and received by UI classes, after the item has been selected.
		/// </summary>
		public void OnItemSelect(ResourcesStore.Info infos)
		{
			if (hasInitialized == false)
			{
				Util.LogWarning("UICharStoreItemDisplay: OnItemSelect: display was not pre-initialized. check UIStoreChar.cs");
			}

			InventoryMgr inventoryMgr = GameMgr.Instance.GetInventoryMgr();
			if (inventoryMgr == null) 
			{ 
				Util.LogError("UICharStoreItemDisplay: OnItemSelect: InventoryMgr not found!");
				return;
			}

			if (CheckForNullValues() == false)
			{
				Debug.LogError("Something's missing from the objects! Aborting", this);
				return;
			}

			// This check comes after the scene-object check, so a null infos still runs
			// CheckForNullValues and its child lookups.
			if (infos == null) { return; }

			buyInfo = infos;
			CacheUserData();

			// update labels
			if (infos.useLocText)
			{
				lblName.text = Util.GetLoc(infos.locProductName);
				lblDescription.text = Util.GetLoc(infos.locProductDescription);
			}
			else
			{
				lblName.text = infos.productName;
				lblDescription.text = infos.productDescription;
			}
			// Defaults the level text to "0". The level-up and auto-unlock modes overwrite it.
			lblUnlockLevel.text = Util.GetLocReplace("UIStoreCharacter/FastUnlock_Level", "0");

			bool isHero = false;
			bool isMinion = false;
			bool isAction = false;
			bool isSelected = false;
			bool isRenderThumbnail = false;
			bool isAssociatedSkinOwned = false;
			string associatedOutfitName = null;
			
			if (buyInfo.type == ResourcesStore.Type.IAP_Char ||
			    buyInfo.type == ResourcesStore.Type.IAP_SentaiOutfit)
			{
				isHero = true;
			}
			else if (buyInfo.type == ResourcesStore.Type.IAP_MinionOutfit)
			{
				isMinion = true;
			}
			
			if (buyInfo.type == ResourcesStore.Type.IAP_SentaiOutfit)
			{
				isAction = true;

				if (buyInfo.associatedIAPItems != null)
				{
					ResourcesStore store = Resources.Load<ResourcesStore>("Store");
					if (store == null) { return; }

					foreach (string skuId in buyInfo.associatedIAPItems)
					{
						// The break stops before the naming loop runs for this sku, so
						// associatedOutfitName is only guaranteed to be filled when no associated
						// skin counts as owned, which is the only case that reads it.
						if (GetInventoryMgr().IsInInventory(skuId) &&
						    playerLevel >= buyInfo.levelBuyUnlock &&
						    buyInfo.isBuyUnlockable == true)
						{
							isAssociatedSkinOwned = true;
							break;
						}

						// for naming the skin, parse all IAP infos and find the outfit name of the associated IAP item
						foreach (ResourcesStore.Info iapInfo in store.infos)
						{
							if (iapInfo == null) { continue; }
							if (iapInfo.idIAP != skuId) { continue; }
							associatedOutfitName = iapInfo.productName;
						}
					}
				}
			}

			if (isHero)
			{
				if (portraitObj == null) { return; }
				if (portraitBGObj == null) { return; }

				prevHeroSpriteContainer = currHeroSpriteContainer;
				currHeroSpriteContainer = null;

				// Every hero container is hidden before the matching one is picked. If no
				// container matches the IAP id, currHeroSpriteContainer stays null and no hero is
				// shown.
				foreach (HeroSpriteContainer hsc in heroSprites)
				{
					hsc.Deactivate();
					if (hsc.GetIAPID() == buyInfo.idIAP)
					{
						currHeroSpriteContainer = hsc;
					}
				}

				if (prevHeroSpriteContainer != null)
				{
					prevHeroSpriteContainer.Deactivate();
				}
				
				// This must run before Activate so the sprite appears at the portrait's position
				// with the configured scale.
				PositionHeroSprite();
				if (currHeroSpriteContainer != null) { currHeroSpriteContainer.Activate(); }

				NGUITools.SetActive(portraitObj, false);
				NGUITools.SetActive(portraitBGObj, true);
			}
			else if (isMinion)
			{
				if (minionSprite == null) { return; }

				foreach (HeroSpriteContainer hsc in heroSprites)
				{
					if (hsc == null) { continue; }
					hsc.Deactivate();
				}
				if (prevHeroSpriteContainer != null) { prevHeroSpriteContainer.Deactivate(); }
				if (currHeroSpriteContainer != null) { currHeroSpriteContainer.Deactivate(); }

				// Shifts the minion down 0.36 world units in the hero camera relative to the
				// portrait position.
				Vector3 minionOffset = new Vector3(0.0f, -0.36f, 0.0f);
				PositionHeroSprite(minionSprite, minionOffset);
				minionSprite.Activate();

				// Setting the skin and animation happens after Activate, on the shared minion
				// container.
				minionSprite.SetSkinTo(buyInfo.referenceName);
				minionSprite.SetSpriteInstanceTo("Idle");

				NGUITools.SetActive(portraitObj, false);
				NGUITools.SetActive(portraitBGObj, true);

				// Cleared so the hero-only calls later in this method skip the hero container
				// while a minion is shown.
				currHeroSpriteContainer = null;
			}
			else
			{
				UISprite portraitSprite = portraitObj.GetComponent<UISprite>();
				if (portraitSprite == null) { return; }

				if (infos.thumbnailName != null && infos.thumbnailAtlas != null)
				{
					portraitSprite.atlas = infos.thumbnailAtlas;
					portraitSprite.spriteName = infos.thumbnailName;
				}

				portraitBGObj.SetActive(true);
				portraitObj.SetActive(true);
			}

			// Hides the shared minion whenever a non-minion item is shown.
			if (isMinion == false)
			{
				if (minionSprite != null)
				{
					minionSprite.Deactivate();
				}
			}

			// update user data
			if (inventoryMgr.IsInInventory(infos.idIAP))
			{
				currItem = inventoryMgr.GetItem(infos.idIAP);
				if (currItem == null) { return; }
	
				NGUITools.SetActive(buyBtnObj, false);
				NGUITools.SetActive(buyUnlockBtnObj, false);
				NGUITools.SetActive(callToActionObj, false);
				
				if (currItem.isSelected)
				{
					// The "Default" minion outfit never shows the selected indicator, even while
					// selected.
					if (buyInfo.type == ResourcesStore.Type.IAP_MinionOutfit &&
						buyInfo.referenceName == "Default")
					{
						NGUITools.SetActive(selectedIndicatorObj, false);
					}
					else
					{
						NGUITools.SetActive(selectedIndicatorObj, true);
					}
					NGUITools.SetActive(selectBtnObj, false);
					
					isSelected = true;
				}
				else
				{
					NGUITools.SetActive(selectBtnObj, true);
					NGUITools.SetActive(selectedIndicatorObj, false);
					
					isSelected = false;
				}
				
				NGUITools.SetActive(unlocksAtBurstObj, false);
				
				if (currHeroSpriteContainer != null) 
				{
					if (isHero)
					{
						currHeroSpriteContainer.SetLockedIcon(false);
					}

					// Owned items pose when unselected and run when selected. The minion uses
					// "Idle" and "Run" for the same states.
					if (isSelected == false)
					{
						currHeroSpriteContainer.SetSpriteToPosing();
					}
					else
					{
						currHeroSpriteContainer.SetSpriteToRunning();
					}
				}
				
				if (isMinion)
				{
					minionSprite.SetLockedIcon(false);
					if (isSelected == false) 
					{ 
						minionSprite.SetSpriteInstanceTo("Idle");
					}
					else 
					{ 
						minionSprite.SetSpriteInstanceTo("Run");
					}
				}

			}
			else
			{	// item isn't in inventory yet
				// For sentai outfits the level check lives inside isAssociatedSkinOwned. Owning an
				// associated item only counts once playerLevel reaches levelBuyUnlock and the item
				// is buy-unlockable.
				if ((playerLevel >= buyInfo.levelBuyUnlock && 
				     buyInfo.isBuyUnlockable == true && 
				     isAction == false) ||
				    (isAction == true && isAssociatedSkinOwned == true))
				{
					// item in BUY mode
					// BUY mode = low level, but item can be unlocked by purchase 

					// set text and activate ui
					SetupPriceButton(infos, lblPriceBuyUnlock, buyUnlockBtnObj);
					// This relies on pricePrefix, itemPrice and priceSuffix set by
					// SetupPriceButton just above. If that call returned early, the values left
					// over from the previous item are shown.
					lblPriceBuyUnlock.text = pricePrefix + Convert.ToString(itemPrice) + priceSuffix;

					NGUITools.SetActive(buyUnlockBtnObj, true);
					NGUITools.SetActive(buyBtnObj, false);
					NGUITools.SetActive(selectBtnObj, false);
					NGUITools.SetActive(selectedIndicatorObj, false);
					NGUITools.SetActive(unlocksAtBurstObj, false);
					NGUITools.SetActive(callToActionObj, false);
					
					isRenderThumbnail = true;

					if (currHeroSpriteContainer != null)
					{
						currHeroSpriteContainer.SetSpriteToPosing();
					}
				}
				else if (playerLevel < buyInfo.levelBuyUnlock && 
				         buyInfo.isBuyUnlockable == true &&
				         isAction == false ||
				         isAction == true && isAssociatedSkinOwned == false)
				{ 					// item in UNLOCK LEVEL UP mode
					// LEVELUP mode = low level, but we will let the item be unlocked by leveling up

					// set up objs
					SetupObjsForUnbuyableItem();

					lblUnlockLevel.text = Util.GetLocReplace("UIStoreCharacter/FastUnlock_Level", infos.levelBuyUnlock.ToString());
					NGUITools.SetActive(callToActionObj, true);

					// set up other text up
					if (infos.type == ResourcesStore.Type.IAP_SentaiOutfit)
					{
						NGUITools.SetActive(unlocksAtBurstObj, false);

						UILabel label = callToActionObj.GetComponentInChildren<UILabel>();
						if (label != null)
						{
							label.text = sentaiSkinActionPreText + " " + associatedOutfitName + " " + sentaiSkinActionPostText;
						}
					}

					if (currHeroSpriteContainer != null)
					{
						currHeroSpriteContainer.SetSpriteToSilhouette();
					}

					isRenderThumbnail = true;
				}
				else if (buyInfo.isAutoUnlock)
				{ 				 	// item in AUTO UNLOCK mode					
					SetupObjsForUnbuyableItem();
					
					lblUnlockLevel.text = Util.GetLocReplace("UIStoreCharacter/FastUnlock_Level", infos.levelAutoUnlock.ToString());
					NGUITools.SetActive(callToActionObj, false);

					isRenderThumbnail = true;
				}
				else
				{ 				 									// item in COMING SOON mode
					SetupObjsForUnbuyableItem();

					if (infos.type == ResourcesStore.Type.IAP_Char)
					{
						// rudimentary word wrap
						string[] comingSoonComponents = comingSoonText.Split(' ');
						
						// Both labels start empty because the loops below append with +=.
						lblUnlocksAt.text = string.Empty;
						lblUnlockLevel.text = string.Empty;
						
						if (comingSoonComponents.Length >= 2)
						{
							// Splits the words roughly in half. "Coming soon!" gives 2 words, so
							// totalWords is 1: lblUnlocksAt gets "Coming " and lblUnlockLevel gets
							// "soon! ". With 3 words the split is 1 and 2. Each word keeps a
							// trailing space.
							int totalWords = comingSoonComponents.Length/2;
							for (int i = 0; i < totalWords; ++i)
							{
								lblUnlocksAt.text += comingSoonComponents[i] + " ";
							}
							
							for (int j = totalWords; j < comingSoonComponents.Length; ++j)
							{
								lblUnlockLevel.text += comingSoonComponents[j] + " ";
							}
						}
						else
						{
							// A text without spaces goes entirely on the first label.
							lblUnlocksAt.text = comingSoonComponents[0];
							lblUnlockLevel.text = string.Empty;
						}
						
					}
				
					NGUITools.SetActive(portraitBGObj, true);
					NGUITools.SetActive(portraitObj, true);
					
					NGUITools.SetActive(callToActionObj, false);
					
					UISprite portraitSprite = portraitObj.GetComponent<UISprite>();
					if (portraitSprite == null) { return; }
					defaultThumbnail = portraitSprite;

					if (infos.thumbnailName != null && infos.thumbnailAtlas != null)
					{
						portraitSprite.atlas = infos.thumbnailAtlas;
						portraitSprite.spriteName = infos.thumbnailName;
					}

					if (currHeroSpriteContainer != null)
					{
						currHeroSpriteContainer.SetLockedIcon(false);
					}
					NGUITools.SetActive(heroLockedIcon, false);

					if (infos.type != ResourcesStore.Type.IAP_Char)
					{
						NGUITools.SetActive(unlocksAtBurstObj, false);
					}
					
					if (minionSprite != null) 
					{ 
						minionSprite.SetLockedIcon(true);
					}
				}

				// update lock icon in hero cam
				if (isHero || isMinion)
				{
					// isRenderThumbnail is set by the buy-unlock, level-up and auto-unlock modes,
					// so those show the lock icon. Coming-soon mode does not set it.
					if (isRenderThumbnail == true)
					{
						if (isHero)
						{
							if (currHeroSpriteContainer != null)
							{
								currHeroSpriteContainer.SetLockedIcon( true);
							}
						}

						if (isMinion)
						{
							if (minionSprite != null)
							{
								minionSprite.SetLockedIcon(true);
								minionSprite.SetSpriteInstanceTo("Idle");
							}
						}
					}

				}

			}
		}

		/// <summary>
		/// Called if the item's references are null. 
		/// E.g. if there is no thumbnail atlas or if parse ID is not tagged for the item.
		/// </summary>
		void SetupObjsForUnbuyableItem()
		{
			// If references are missing, this returns and leaves the button states from the
			// previous item untouched.
			if (CheckForNullValues() == false) { return; }

			NGUITools.SetActive(buyBtnObj, false);
			NGUITools.SetActive(buyUnlockBtnObj, false);
			NGUITools.SetActive(selectBtnObj, false);
			NGUITools.SetActive(selectedIndicatorObj, false);
			// Every unbuyable mode starts with the burst shown. Callers hide it again where it
			// does not apply.
			NGUITools.SetActive(unlocksAtBurstObj, true);
		}

		/// <summary>
		/// Positions the current hero sprite in the hero sprite camera over the portrait.
		/// </summary>
		void PositionHeroSprite()
		{
			PositionHeroSprite(this.currHeroSpriteContainer);
		}
		
		/// <summary>
		/// Positions the given sprite in the hero sprite camera over the portrait.
		/// </summary>
		void PositionHeroSprite(HeroSpriteContainer animatedSprite)
		{
			PositionHeroSprite(animatedSprite, Vector3.zero);
		}
		
		void PositionHeroSprite(HeroSpriteContainer spriteContainer, Vector3 offset)
		{
			if (heroSpriteCamera == null) { return; }
			if (spriteContainer == null) { return; }
			
			// Maps the portrait's world position through the UI camera's viewport into the hero
			// camera's world space. Without a current UI camera, the raw world position is used.
			Vector3 screenPosSnapshot = portraitObj.transform.position;
			if (UICamera.currentCamera != null && heroSpriteCamera != null)
			{
				Camera uiCam = UICamera.currentCamera;
				if (uiCam == null) { return; }
				screenPosSnapshot = uiCam.WorldToViewportPoint(screenPosSnapshot);
				screenPosSnapshot = heroSpriteCamera.ViewportToWorldPoint(screenPosSnapshot);
			}
			
			spriteContainer.SetPosition(screenPosSnapshot, offset);
			spriteContainer.SetScale(this.heroSpriteRescale);
		}

		/// <summary>
		/// notification to be sent and received by UI classes
		/// <li> uses inventory manager to add item to data inventory
		/// <li> tries to select the added item because first time buy equates to intent to select
		/// </summary>
		public void OnBuy()
		{
			if (buyInfo == null) { return; }

			UserDataMgr userDataMgr = GameMgr.GetUDM();
			InventoryMgr inventoryMgr = GameMgr.Instance.GetInventoryMgr();
			UIMgr uiManager = GameMgr.Instance.GetUIMgr();
			if (userDataMgr == null) { return; }
			if (inventoryMgr == null) { return; }
			if (uiManager == null) { return; }
			
			CacheUserData();
			
			bool isMinion = buyInfo.type == ResourcesStore.Type.IAP_MinionOutfit;

			// Payment priority is coins, then gems, then real currency. When all three are zero,
			// nothing is charged or added and the flow goes straight to SelectItem.
			if (buyInfo.numCoins > 0)
			{
				if (playerCoins < buyInfo.numCoins) 
				{ 
					uiManager.ShowUI("UIStoreCoins");
					return; 
				}

				// Coins are deducted before the item is added, so a failed AddItem has to refund
				// them with AddCoins; the gem branch below uses the opposite order.
				if (userDataMgr.UseCoins(buyInfo.numCoins) == false) { return; }

				if (inventoryMgr.AddItem(buyInfo.idIAP) == false)
				{
					Util.LogError("UICharStoreItemDisplay: OnBuy: failed to add item to inventory! reverting purchase");
					userDataMgr.AddCoins(buyInfo.numCoins);
					return;
				}
			}
			else if (buyInfo.numGems > 0)
			{
				if (playerGems < buyInfo.numGems) 
				{ 
					uiManager.ShowUI("UIStoreCoins");
					return; 
				}

				// WARNING: always add item first before use gems because of eligibility checks
				if (inventoryMgr.AddItem(buyInfo.idIAP) == false)
				{
					Util.LogError("UICharStoreItemDisplay: OnBuy: failed to add item to inventory! reverting purchase");
					return;
				}

				if (userDataMgr.UseGems(buyInfo.numGems, buyInfo.productName, "item") == false) 
				{ 
					Util.LogError("UICharStoreItemDisplay: OnBuy: failed to transact gems! aborting");
					inventoryMgr.RemoveItem(buyInfo.idIAP);
					return; 
				}
			}
			// item bought using real money via IAP Service
			else if (buyInfo.numCurrency > 0f)
			{
				// Real-money items are only added here. No coin or gem balance is touched.
				if (inventoryMgr.AddItem(buyInfo.idIAP) == false)
				{
					Util.LogError("UICharStoreItemDisplay: OnBuy: failed to add item to inventory! reverting purchase");
					return;
				}
			}
			
			// Minion outfits pass false as the second argument and everything else passes true.
			if (inventoryMgr.SelectItem(buyInfo.idIAP, !isMinion) == false)
			{
				Util.LogError("UICharStoreItemDisplay: OnBuy: selecting item failed!");
				return;
			}

			if (inventoryMgr.SaveViaUDM() == false)
			{
				Util.LogError("UICharStoreItemDisplay: OnBuy: save via UDM failed!");
				return;
			}

			// Hides only the buy-unlock button. OnItemSelect below rebuilds the full button state
			// from the updated inventory.
			buyUnlockBtnObj.SetActive(false);

			// notify related ui on item unlock
			Hashtable notifyParams = new Hashtable();
			notifyParams.Add(0, buyInfo.idIAP);
			DataInventoryItem dii = GetInventoryMgr().GetItem(buyInfo.idIAP);
			notifyParams.Add("thisDii", dii);
			// ItemUnlocked and ItemSelected share the same parameter table, holding the IAP id
			// under key 0 and the inventory item under "thisDii".
			GameMgr.Instance.GetNotifyMgr().PostNotify(NotifyType.ItemUnlocked, this, notifyParams);
			
			// also notify on item selection
			GameMgr.Instance.GetNotifyMgr().PostNotify(NotifyType.ItemSelected, this, notifyParams);

			// play item comics
			PlayItemComics();

			OnItemSelect(buyInfo);

			// UDM already saved, send analytics
			string analyticsProductName = buyInfo.productName.Replace(" ", string.Empty);
			Analytics.EventDataBegin();
			Analytics.EventSetName("store.purchase." + analyticsProductName);
			Analytics.EventAddData("level", userDataMgr.GetPlayerLevel().ToString());
			Analytics.EventDataEnd();

			// Real-money purchases send no Analytics.Purchase event here.
			if (buyInfo.numCoins > 0)
			{
				Analytics.Purchase("character." + analyticsProductName, "coin", buyInfo.numCoins, 1);
			}
			else if (buyInfo.numGems > 0)
			{
				Analytics.Purchase("character." + analyticsProductName, "gems", buyInfo.numGems, 1);
			}
		}
		
		/// <summary>
		/// notification to be sent and received by UI classes. 
		/// chooses an item (assumes the item is in inventory)
		/// </summary>
		public void OnChooseSelectButton()
		{
			InventoryMgr inventoryMgr = GameMgr.Instance.GetInventoryMgr();
			if (inventoryMgr == null) { return; }
			if (buyInfo == null) { return; }
			bool isMinion = buyInfo.type == ResourcesStore.Type.IAP_MinionOutfit;

			if (inventoryMgr.SelectItem(buyInfo.idIAP, !isMinion) == false) 
			{ 
				Util.LogError("UICharStoreItemDisplay: OnChooseSelectButton: error on selecting item!");
				return;
			}

			// notify related ui on item selection
			Hashtable notifyParams = new Hashtable();
			notifyParams.Add(0, buyInfo.idIAP);
			DataInventoryItem dii = GetInventoryMgr().GetItem(buyInfo.idIAP);
			notifyParams.Add("thisDii", dii);
			// The selection notification is posted before saving, so listeners hear about it even
			// if SaveViaUDM fails. In that case the display is not refreshed.
			GameMgr.Instance.GetNotifyMgr().PostNotify(NotifyType.ItemSelected, this, notifyParams);

			if (inventoryMgr.SaveViaUDM() == false)
			{ return; }

			OnItemSelect(buyInfo);
		}

		/// <summary>
		/// notification to be sent and received by UI classes.
		/// deselects an item (assumes the item is in inventory)
		/// </summary>
		public void OnChooseDeselectButton()
		{
			InventoryMgr inventoryMgr = GameMgr.Instance.GetInventoryMgr();
			if (inventoryMgr == null) { return; }
			if (buyInfo == null) { return; }
			bool isMinion = buyInfo.type == ResourcesStore.Type.IAP_MinionOutfit;
			
			if (inventoryMgr.DeselectItem(buyInfo.idIAP) == false) 
			{ 
				Util.LogError("UICharStoreItemDisplay: OnChooseDeselectButton: error on deselecting item");
				return;
			}

			Hashtable notifyParams = new Hashtable();
			notifyParams.Add(0, buyInfo.idIAP);
			// The "isDeselect" flag lets ItemSelected listeners tell a deselect apart from a
			// select.
			notifyParams.Add("isDeselect", true);
			DataInventoryItem dii = GetInventoryMgr().GetItem(buyInfo.idIAP);
			notifyParams.Add("thisDii", dii);
			GameMgr.Instance.GetNotifyMgr().PostNotify(NotifyType.ItemSelected, this, notifyParams);

			if (inventoryMgr.SaveViaUDM() == false)
			{ return; }

			OnItemSelect(buyInfo);
		}

		// reactivates the heroes disabled during comics
		void OnComicsClicked(Notify n)
		{
			AudioMgr audioMgr = GameMgr.Instance.GetAudioMgr();
			if (audioMgr == null) { return; }

			if (currHeroSpriteContainer != null)
			{
				Util.Log("reactivating sprite");
				// This reverses PlayItemComics, which disabled the hero camera and hid the current
				// container.
				NGUITools.SetActive(heroSpriteCamera.gameObject, true);
				currHeroSpriteContainer.Activate();
				currHeroSpriteContainer.SetSpriteToRunning();
				heroSpriteCamera.enabled = true;
			}

			// The background music is only restored when PlayItemComics stored a clip.
			if (this.clipBeforeComics == null) { return; }
			audioMgr.SetBGMusic(clipBeforeComics, true);
		}

		/// <summary>
		/// Hides the hero sprites, stores the current music and shows the comics of the bought item.
		/// </summary>
		private void PlayItemComics()
		{
			if (buyInfo == null) { return; }
			// A heroComicsIndex of 0 or less means the item has no comics.
			if (buyInfo.heroComicsIndex <= 0) { return; }

			UIMgr uiMgr = GameMgr.Instance.GetUIMgr();
			AudioMgr audioMgr = GameMgr.Instance.GetAudioMgr();
			if (uiMgr == null) { return; }
			if (audioMgr == null) { return; }

			if (currHeroSpriteContainer != null)
			{
				currHeroSpriteContainer.Deactivate();
			}

			if (this.heroSpriteCamera != null)
			{
				heroSpriteCamera.enabled = false;
			}
			
			// store clip
			this.clipBeforeComics = audioMgr.GetBGMusic();
			
			// setup params for comics
			Hashtable comicsParams = new Hashtable();
			comicsParams.Add("Comics", buyInfo.heroComicsIndex);
			comicsParams.Add("WaitGenerate", false);
			comicsParams.Add("FromHeroDisplay", buyInfo);
			uiMgr.ShowUI("UIComics", comicsParams);
		}

		void SetupPriceButton(ResourcesStore.Info infos, UILabel label, GameObject btnObj)
		{
			// This is read before the null checks, so btnObj itself must not be null.
			UIButton button = btnObj.GetComponent<UIButton>();
			
			int playerValue = 0; // to determine if user can purchase the item using his available cash
			
			if (infos == null) { return; }
			if (label == null) { return; }
			if (button == null) { return; }
			
			// When none of numCoins, numGems or numCurrency is positive, itemPrice and the prefix
			// and suffix keep their previous values.
			if (infos.numCoins > 0)
			{
				label.ambigiousFont = this.nguiFont;
				itemPrice = (float)infos.numCoins;
				pricePrefix = string.Empty;
				priceSuffix = "(c)";
				playerValue = this.playerCoins;
			}
			else if (infos.numGems > 0)
			{
				label.ambigiousFont = this.nguiFont;
				itemPrice = (float)infos.numGems;
				pricePrefix = string.Empty;
				priceSuffix = "(g)";
				playerValue = this.playerGems;
			}
			else if (infos.numCurrency > 0)
			{
				label.ambigiousFont = this.ttfFont;
				itemPrice = infos.numCurrency;
				pricePrefix = "$";
				priceSuffix = string.Empty;
			}
			
			// The price is truncated to int before comparing. For coins and gems the button is
			// hidden when the price exceeds the cached balance, for example 500 coins against a
			// balance of 499.
			if ((int)itemPrice > playerValue)
			{
				NGUITools.SetActive(button.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(button.gameObject, true);
			}
		}

		bool CheckForNullValues()
		{
			if (lblName == null || lblDescription == null || lblUnlockLevel == null)
			{ return false; }
			if (lblPriceBuy == null || lblPriceBuyUnlock == null)
			{ return false; }
			
			if (buyBtnObj == null || buyUnlockBtnObj == null || selectBtnObj == null)
			{ return false; }
			if (selectedIndicatorObj == null || bestValueObj == null || unlocksAtBurstObj == null)
			{ return false; }
			if (callToActionObj == null) { return false; }

			// A missing firstItem only warns and does not fail the check.
			if (firstItem == null) { Debug.LogWarning("first item not set; first display will not be initialized", this); }
			
			// Missing references are looked up by child name and cached in the fields, so the
			// lookup runs only once successfully.
			if (portraitObj == null)
			{
				Transform portraitTransform = transform.FindChild("ItemThumbnail");
				if (portraitTransform == null) { return false; }
				portraitObj = portraitTransform.gameObject;
				if (portraitObj == null) { return false; }
			}

			if (portraitBGObj == null)
			{
				Transform portraitBGTransform = transform.FindChild("ItemBG");
				if (portraitBGTransform == null) { return false; }
				portraitBGObj = portraitBGTransform.gameObject;
				if (portraitBGObj == null) { return false; }
			}

			if (lblUnlocksAt == null)
			{
				// The label is searched for under unlocksAtBurstObj, which the check above has
				// already required to be non-null.
				Transform lblUnlocksAtTransform = unlocksAtBurstObj.transform.FindChild("Unlocks at");
				if (lblUnlocksAtTransform == null) { return false; }
				lblUnlocksAt = lblUnlocksAtTransform.gameObject.GetComponent<UILabel>();
				if (lblUnlocksAt == null) { return false; }
			}
			
			return true;
		}
	}
}
