/*
 * Lists run boosts as a ScriptableObject, each with display data, default coin and gem costs, and
 * logic parameters. Prices are looked up in the Swrve BoostPrices resource under the boost's
 * LogicType name. If that lookup fails or has no entry, the serialized costs are used.
 */
using UnityEngine;
using System.Collections.Generic;
using Swrve.ResourceManager;
using System;

namespace LORVINEX
{
[System.Serializable]
public class DataRunBoosts : ScriptableObject
{
    public List<Info> itemSet = new List<Info>();

    [System.Serializable]
    public class Info
    {
        [Header("User stuff")]
        [SerializeField]
        private string locName;
        [SerializeField]
        private string locDesc;
        public string                       icon;
        public UIAtlas                      iconAtlas;

        public string iconHUD;
        public UIAtlas                      iconAtlasHUD;

        public int costCoins;
        public int costGems;

        [Header("Logic")]
        public LogicType logic;
        public RunnerPlane      plane;
        public float            distance;
        public float            mult;
        public int              count;

        public string GetLocName()
        {
            return Util.GetLoc(locName);
        }

        public string GetLocDesc()
        {
            return Util.GetLoc(locDesc);
        }

        /// <summary>
        /// The key is the enum member name, such as "HeadStart", so renaming a LogicType member
        /// changes which remote price is found.
        /// </summary>
        public int GetCostCoins()
        {
            return DataRunBoosts.GetRunBoostPrice(PrizeType.Coins, logic.ToString(), costCoins);
        }

        public int GetCostGems()
        {
            return DataRunBoosts.GetRunBoostPrice(PrizeType.Gems, logic.ToString(), costGems);
        }
    }

    public enum LogicType
    {
        /// <summary>
        /// Member names double as price keys in the BoostPrices resource.
        /// </summary>
        Revive,
        HeadStart,
        PowerUpDist,
        PowerUpTime
    }

    /// <summary>
    /// The attribute value is split on spaces, commas and newlines. The first number is the gem
    /// price and the second the coin price, so "Revive" mapped to "5, 250" gives 5 gems or 250
    /// coins. A missing attribute or any other prize type keeps defaultValue.
    /// </summary>
    private static int GetRunBoostPrice(PrizeType prizeType, string propertyName, int defaultValue)
    {
        int result = defaultValue;

        string swrveResourceName = "BoostPrices";
        try
        {
            var resourceManager = SwrveComponent.Instance.SDK.ResourceManager;
            var swrveResource = resourceManager.GetResource(swrveResourceName);

            string[] seps = {" ", ",", "\n"};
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
            // Any exception in the lookup or parsing lands here, and the serialized default is
            // returned.
            Debug.LogError("Something went wrong trying to get boost prices from Swrve :" + e.ToString());
        }
        return result;
    }
}
}
