/*
 * Lists robot boosts as a ScriptableObject, each with display text, store and HUD icons, an effect
 * name and default costs. The cost getters ask GetRobotBoostPrice for a remote price keyed by the
 * effect name and fall back to the serialized cost.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Swrve.ResourceManager;

namespace LORVINEX
{
	public class DataRobotBoosts	: ScriptableObject
	{
		public List<Info>	itemSet	= new List<Info>();

		[Serializable]
		public class Info
		{
			[SerializeField]
			protected	string	locName;
			[SerializeField]
			protected	string	locDesc;
			[SerializeField]
			protected	int	costCoins;
			[SerializeField]
			protected	int	costGems;

			public	string	icon;
			public	UIAtlas	iconAtlas;

			public	string	iconHUD;
			public	UIAtlas	iconAtlasHUD;
		
			[SerializeField]
			protected	string	effectName;

			public string GetEffectName()
			{
				return effectName;
			}

			public string GetLocName()			
			{
				return Util.GetLoc(locName);
			}

			public string GetLocDesc()			
			{
				return Util.GetLoc(locDesc);
			}

			/// <summary>
			/// costCoins is the fallback, so the serialized value applies whenever the remote
			/// lookup finds nothing usable.
			/// </summary>
			public int GetCostCoins()			
			{
				return DataRobotBoosts.GetRobotBoostPrice(PrizeType.Coins, GetEffectName(), costCoins);
			}

			public int GetCostGems()           
			{
				return DataRobotBoosts.GetRobotBoostPrice(PrizeType.Gems, GetEffectName(), costGems);
			}
		}

		/// <summary>
		/// Reads the attribute named propertyName from the BoostPrices Swrve resource and splits it
		/// on spaces, commas and newlines. Field 0 is the gem price and field 1 the coin price, so
		/// "3 150" gives 3 for Gems and 150 for Coins. A missing attribute or any other prize type
		/// returns defaultValue.
		/// </summary>
		private static int GetRobotBoostPrice(PrizeType prizeType, string propertyName, int defaultValue)
		{
			int result = defaultValue;

			string swrveResourceName = "BoostPrices";
			try
			{
				var resourceManager = SwrveComponent.Instance.SDK.ResourceManager;
				var swrveResource = resourceManager.GetResource(swrveResourceName);

				string[] seps = { " ", ",", "\n" };
				if (swrveResource.Attributes.ContainsKey(propertyName))
				{
					string priceValue = swrveResource.Attributes[propertyName];

					var fields = priceValue.Split(seps, System.StringSplitOptions.RemoveEmptyEntries);

					switch (prizeType)
					{
						case PrizeType.Gems:
							result = int.Parse(fields[0]);
							break;
						case PrizeType.Coins:
							result = int.Parse(fields[1]);
							break;
					}
				}
			}
			catch (Exception e)
			{
				// Any exception in the lookup or parsing ends here. result still holds
				// defaultValue, because it is assigned only after a successful parse.
				Debug.LogError("Something went wrong trying to get boost prices from Swrve :" + e.ToString());
			}
			return result;
		}
	}
}
