/*
 * Fills one store entry's labels for the product whose id is iapID and forwards buy clicks to the
 * parent UI. InitLabels finds the first matching Store entry, writes any Swrve remote counts over
 * it, takes text from the Unibiller product and then applies gem-bundle and conversion overrides.
 * OnEnable runs InitLabels, rebinds the button and listens for StoreBuySuccess, and OnDisable
 * undoes both. RefreshBuyButton enables a conversion entry's button only when the saved gem total
 * covers its cost.
 */
using UnityEngine;
using Swrve.ResourceManager;

namespace LORVINEX
{
	public class UIIAPItem : ALTBehaviour
	{
		public string iapID;
		public UILabel lblName;
		public UILabel lblDescription;
		public UILabel lblPrice;
		public UIButton btnBuy;

		public UIBase parentUI;
		
		class ConversionPair
		{
			public int coins, gems;
		}
		
		/// <summary>
		/// Returns the defaults unless the CoinToGemConversion resource has an attribute named
		/// propertyName. Its text is split on spaces, commas and newlines, with the first token as
		/// coins and the second as gems, so "100, 5" gives 100 coins for 5 gems. Exceptions are
		/// logged and swallowed; one raised after coins is parsed leaves the parsed coins with the
		/// default gems.
		/// </summary>
		ConversionPair GetSwrveCoinToGemConversion (string propertyName, int defaultCoins, int defaultGems)
		{
			ConversionPair res = new ConversionPair ();
			res.coins = defaultCoins;
			res.gems = defaultGems;

			string resourceName = "CoinToGemConversion";
			try {
				SwrveResourceManager manager = SwrveComponent.Instance.SDK.ResourceManager;
				SwrveResource data = manager.GetResource (resourceName);
				string[] split = new string[] {" ", ",", "\n"};
				if (data.Attributes.ContainsKey (propertyName)) {
					string parserString = data.Attributes [propertyName];
					string[] conversionData = parserString.Split (split, System.StringSplitOptions.RemoveEmptyEntries);
					res.coins = int.Parse (conversionData [0]);
					res.gems = int.Parse (conversionData [1]);
				}
			} catch (System.Exception exception) {
				Debug.LogError ("Something went wrong trying to get coin to gem conversion from swrve :" + exception.ToString ());
			}
			return res;
		}
		
		/// <summary>
		/// The whole attribute is parsed as one integer; a missing attribute returns defaultValue,
		/// and a missing resource or unparsable text is logged and returns it too.
		/// </summary>
		int GetSwrveGemBundleAmount (string propertyName, int defaultValue)
		{
			int res = defaultValue;
			string resourceName = "GemBundleAmounts";

			try {
				SwrveResourceManager manager = SwrveComponent.Instance.SDK.ResourceManager;
				SwrveResource data = manager.GetResource (resourceName);
				if (data.Attributes.ContainsKey (propertyName)) {
					res = int.Parse (data.Attributes [propertyName]);
				}
			} catch (System.Exception exception) {
				Debug.LogError ("Something went wrong trying to get gem bundle amounts from Swrve :" + exception.ToString ());
			}
			return res;
		}

		public void InitLabels()
		{
			ResourcesStore resStore = Resources.Load<ResourcesStore>("Store");
			if(resStore == null)
			{
				return;
			}
			ResourcesStore.Info info = null;
			foreach(ResourcesStore.Info i in resStore.infos)
			{
				if(Util.StringCompare(i.idIAP, iapID) != 0)
					continue;
				
				if (i.type == ResourcesStore.Type.IAP_Gems) {
					// The remote values are written into the loaded Info entry itself, not into a
					// local copy.
					i.numGems = GetSwrveGemBundleAmount (i.idIAP, i.numGems);
				} else if (i.type == ResourcesStore.Type.Convert) {
					ConversionPair cp = GetSwrveCoinToGemConversion (i.idIAP, i.numCoins, i.numGems);
					i.numGems = cp.gems;
					i.numCoins = cp.coins;
				}

				info = i;
				break;
			}
			if(info == null)
			{
				return;
			}
			
			PurchasableItem iap = Unibiller.GetPurchasableItemById(iapID);
			if(iap != null)
			{
				if(lblName != null)
					lblName.text = iap.name;
				if(lblDescription != null)
				{
					//if it's an item (ie, a skin), use loc text for IAP description if it's available
					if (info.type == ResourcesStore.Type.IAP_Item && info.useLocText) {
						lblDescription.text = Util.GetLoc (info.locProductDescription);
					} else if(!string.IsNullOrEmpty(iap.localizedDescription))
						lblDescription.text = iap.localizedDescription;
					else
						lblDescription.text = iap.description;
					// Gem bundles always replace the description with the count, e.g. 50 becomes
					// "50" plus the localized gem word.
					if (info.type == ResourcesStore.Type.IAP_Gems)
						lblDescription.text = info.numGems + " " + Util.GetLoc("UIStoreCharacter/Gems");
				}
				if(lblPrice != null && !string.IsNullOrEmpty(iap.localizedPriceString))
					lblPrice.text = iap.localizedPriceString;
			}


			// coin gem conversion
			if (info.type == ResourcesStore.Type.Convert && lblPrice != null)
				lblPrice.text =info.numGems.ToString() + "(g)";

			// Conversion entries show the gem cost as the price and the coin yield as the
			// description even without a store product, e.g. "5(g)" and "100" plus the localized
			// coin word.
			if (info.type == ResourcesStore.Type.Convert && lblDescription != null)
				lblDescription.text = info.numCoins+ " " + Util.GetLoc("UIStoreCharacter/Coins");



			// Invoke finds the method by its name string, so renaming RefreshBuyButton stops this
			// call without a compile error.
			Invoke("RefreshBuyButton",0.01f);
		}

		void RefreshBuyButton()
		{
			if(btnBuy == null)
				return;
			ResourcesStore resStore = Resources.Load<ResourcesStore>("Store");
			if(resStore == null)
			{
				return;
			}
			ResourcesStore.Info info = null;
			foreach(ResourcesStore.Info i in resStore.infos)
			{
				if(Util.StringCompare(i.idIAP, iapID) != 0)
					continue;
				
				info = i;
				break;
			}
			if(info == null)
			{
				return;
			}
			// The button is disabled when the gem cost exceeds TotalGems, which counts as 0 when
			// unsaved; a cost of 5 with 3 gems disables it, and with 5 gems enables it.
			if (info.type == ResourcesStore.Type.Convert)
			{
				if (info.numGems > GameMgr.GetUDM().GetInt ("TotalGems", 0))
					btnBuy.isEnabled = false;
				else
					btnBuy.isEnabled = true;
			}
		}

		public void OnBuySuccess(Notify n)
		{
			RefreshBuyButton();
		}


		public void OnEnable()
		{
			InitLabels();
			if(btnBuy != null)
			{
				// Clearing first keeps repeated enables from stacking more than one OnBuy handler.
				btnBuy.onClick.Clear();
				btnBuy.onClick.Add(new EventDelegate(OnBuy));
			}

			NotifyMgr nMgr = GetNotifyMgr();
			if(nMgr != null)
				nMgr.AddListener(NotifyType.StoreBuySuccess, OnBuySuccess);
		}

		public void OnDisable()
		{
			if(btnBuy != null)
				btnBuy.onClick.Clear();

			NotifyMgr nMgr = GetNotifyMgr();
			if(nMgr != null)
				nMgr.RemoveListener(NotifyType.StoreBuySuccess, OnBuySuccess);
		}

		public void OnBuy()
		{
			if(parentUI != null)
				parentUI.SendMessage("OnBuy", iapID);
		}

	}
}
