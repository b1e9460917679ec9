/*
 * Picks a random mystery box prize by a two-stage weighted choice, reloading the weights from
 * Swrve resources on each call. GetRandomPrize builds a DataBoxPrize through
 * loadMysteryBoxSwrveVariables and chooses one Prize by its weight. It then asks that Prize for an
 * amount, chosen by the weights of its WeightAmount entries. The loader reads a percentages
 * resource whose entries pair a weight with a PrizeType number. For each such prize it reads a
 * second resource, named after the type, whose entries pair a weight with an amount. Any loading
 * failure yields the default PrizeResult.
 */
using UnityEngine;
using Swrve.ResourceManager;
using System;
using System.Globalization;

namespace LORVINEX
{
    public class DataBoxPrize : ScriptableObject
    {
        [System.Serializable]
        public class WeightAmount
        {
            public float weight;
            public int amount;
        }

        [System.Serializable]
        public class Prize
        {
            public float weight;
            public WeightAmount[] values;
            public PrizeType type = PrizeType.Coins;

            /// <summary>
            /// Sums all weights, draws a float between 0 and that total, then walks the entries
            /// again and returns the first one whose running total exceeds the draw. Example:
            /// weights 1 and 3 with a draw of 2.5 give running totals 1 then 4, so the second
            /// amount wins. Returns 0 when no entry is hit, for instance when every weight is zero.
            /// </summary>
            public int GetRandomAmount()
            {
                float total = 0;
                foreach (WeightAmount mbp in values)
                {
                    total += mbp.weight;
                }


                float rand = UnityEngine.Random.Range(0, total);
                Util.Log("Random number " + rand + " out of " + total);

                total = 0;
                foreach (WeightAmount mbp in values)
                {
                    total += mbp.weight;
                    if (rand < total)
                    {
                        return mbp.amount;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Defaults to 100 coins. GetRandomPrize returns this unchanged when loading fails or when
        /// no prize is picked.
        /// </summary>
        public class PrizeResult
        {
            public PrizeType type = PrizeType.Coins;
            public int amount = 100;
        }

        public Prize[] prizes;

        // We need to compute the percentages from swrve here because we need 
        // corresponding x y pairs ie. "1.2 Coins" or "0.5 3000"
        private static DataBoxPrize loadMysteryBoxSwrveVariables()
        {
            DataBoxPrize mysteryBox = new DataBoxPrize();

            string PERCENTAGE_RESOURCE_NAME = "MysteryBoxPercentages";
            string PERCENTAGE_ID = "PercentageID";
            string PERCENTAGE_VALUE = "ChanceValue";

            try
            {
                SwrveResourceManager srm = SwrveComponent.Instance.SDK.ResourceManager;

                SwrveResource percentageResource = srm.GetResource(PERCENTAGE_RESOURCE_NAME);
                // Entries are split on spaces, commas and newlines with empty pieces dropped, so
                // "1.2, 3" and "1.2 3" both give two values.
                string[] stringSeparators = new string[] { " ", ",", "\n" };

                mysteryBox.prizes = new Prize[percentageResource.Attributes.Count - 5];
                int totalPrizes = 0;

                Debug.LogError("Found " + mysteryBox.prizes.Length);

                // Indices are probed from 0 up to the attribute count, so an entry numbered at or
                // above that count is never read.
                for (int i = 0; i < percentageResource.Attributes.Count; ++i)
                {
                    // Entries are read by index, PercentageID0, PercentageID1 and so on, and fill
                    // the array in that order, so a gap in the numbering leaves no slot empty.
                    string prizeTypeString = PERCENTAGE_ID + i;

                    // if we find out our prize index was here
                    if (percentageResource.Attributes.ContainsKey(prizeTypeString))
                    {
                        // parse the weight and type here
                        string prizeValue = percentageResource.Attributes[prizeTypeString];
                        string[] values = prizeValue.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);

                        // the first value by default should be a float %
                        // and the second value should be a PrizeType number
                        Prize newPrize = new Prize();
                        // The weight is parsed with the invariant culture, so a period is always
                        // the decimal separator. The type is cast from its integer value.
                        newPrize.weight = float.Parse(values[0], CultureInfo.InvariantCulture);
                        newPrize.type = (PrizeType)int.Parse(values[1]);

                        mysteryBox.prizes[totalPrizes] = newPrize;
                        totalPrizes++;
                    }
                }

                // now that our random prize exists, we must get all the chance values
                for (int i = 0; i < totalPrizes; ++i)
                {

                    Prize prize = mysteryBox.prizes[i];
                    string prizeType = string.Empty;

                    // The type name plus "Percentages" names the resource that holds this prize's
                    // amount table; for example, Gems gives GemsPercentages.
                    switch (prize.type)
                    {
                        case PrizeType.Coins:
                            prizeType = "Coins";
                            break;
                        case PrizeType.Gems:
                            prizeType = "Gems";
                            break;
                        case PrizeType.Item:
                            prizeType = "Item";
                            break;
                        case PrizeType.None:
                            prizeType = "None";
                            break;
                        case PrizeType.Physical:
                            prizeType = "Physical";
                            break;
                    }

                    prizeType += "Percentages";


                    SwrveResource prizeTypeResource = SwrveComponent.Instance.SDK.ResourceManager.GetResource(prizeType);
                    prize.values = new WeightAmount[prizeTypeResource.Attributes.Count - 5];

                    Debug.LogError("Found " + prize.values.Length);
                    int totalValues = 0;
                    // Same pattern as the prize table: ChanceValue0, ChanceValue1 and so on, each
                    // holding a weight then an amount, fill the slots in index order.
                    for (int j = 0; j < prizeTypeResource.Attributes.Count; ++j)
                    {
                        string valueTypeString = PERCENTAGE_VALUE + j;

                        if (prizeTypeResource.Attributes.ContainsKey(valueTypeString))
                        {
                            string prizeValue = prizeTypeResource.Attributes[valueTypeString];
                            string[] values = prizeValue.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);

                            Debug.LogError(valueTypeString + " : " + values[0] + ", " + values[1]);
                            prize.values[totalValues] = new WeightAmount();
                            prize.values[totalValues].weight = float.Parse(values[0], CultureInfo.InvariantCulture);
                            prize.values[totalValues].amount = int.Parse(values[1]);
                            totalValues++;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Something went wrong trying to get mysterybox values from Swrve :" + e.ToString());
                return null;
            }

            if (mysteryBox != null)
            {
                return mysteryBox;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the same running-total selection as GetRandomAmount, applied to the prize weights.
        /// When no prize is hit, the result keeps its 100-coin default.
        /// </summary>
        public static PrizeResult GetRandomPrize()
        {
            DataBoxPrize dbp = loadMysteryBoxSwrveVariables();

            if (dbp == null) return new PrizeResult();

            PrizeResult result = new PrizeResult();

            float total = 0;

            foreach (Prize prize in dbp.prizes)
            {
                total += prize.weight;
            }

            float rand = UnityEngine.Random.Range(0, total);
            total = 0;
            foreach (Prize prize in dbp.prizes)
            {
                total += prize.weight;
                if (rand < total)
                {
                    result.type = prize.type;
                    result.amount = prize.GetRandomAmount();
                    break;
                }
            }

            return result;
        }
    }
}
