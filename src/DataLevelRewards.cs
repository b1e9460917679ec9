/*
 * Holds the level-up reward entries as a ScriptableObject. On enable it sorts the entries by
 * required level and links each one to its neighbours through prevReward and nextReward.
 * UpdateSwrveDataLevelRewards can then overwrite each entry's name, description, reward type and
 * value from a Swrve resource. It matches entries by their position in the sorted list, so it
 * depends on OnEnable having run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Swrve.ResourceManager;

namespace LORVINEX
{
	[System.Serializable]
  public class DataLevelRewards : ScriptableObject
  {
    public List<Info> infoSet = new List<Info>();

		void OnEnable()
		{
			// OrderBy is stable, so entries with the same level requirement keep their authored
			// order.
			infoSet = infoSet.OrderBy(i => i.GetLevelReq()).ToList();

			for (int i = 0; i < infoSet.Count; i++)
			{
				Util.LogDebug(infoSet[i].GetLocName());
				// The first entry's prevReward and the last entry's nextReward are never assigned
				// here, so they keep whatever they already held.
				if (i - 1 >= 0)
				{
					infoSet[i].prevReward = infoSet[i - 1];
				}
				if (i + 1 < infoSet.Count)
				{
					infoSet[i].nextReward = infoSet[i + 1];
				}
			}
		}

		public void UpdateSwrveDataLevelRewards()
		{
      string swrveResourceName = "DataLevelRewards.4";
			var resourceManager = SwrveComponent.Instance.SDK.ResourceManager;
			var swrveResource = resourceManager != null ? resourceManager.GetResource(swrveResourceName) : null;

			string[] seps = { ",", "\n" };

			if (resourceManager == null || swrveResource == null)
			{
				return;
			}
			// Keys are one-based and zero-padded to two digits: i = 1 gives "01" for infoSet[0],
			// and i = 10 gives "10". An entry whose key is absent keeps its current values.
			for (int i = 1; i <= infoSet.Count; i++)
			{
				string rewardKey = i.ToString();
				if (i < 10)
				{
					rewardKey = "0" + rewardKey;
				}

				if (swrveResource.Attributes.ContainsKey(rewardKey))
				{
					string rewardAttribute = swrveResource.Attributes[rewardKey];

					// The attribute is split on commas and newlines, with empty pieces dropped,
					// and read as name, description, type number and value. For example,
					// "A,B,2,50" gives RewardType.RobotHP and the value "50".
					var fields = rewardAttribute.Split(seps, System.StringSplitOptions.RemoveEmptyEntries);

					string locName = fields[0];
					string locDesc = fields[1];
          RewardType rewardType = (RewardType)int.Parse(fields[2]);
          string rewardValueString = fields[3];

					infoSet[i - 1].SetLocName(locName);
					infoSet[i - 1].SetLocDesc(locDesc);
          infoSet[i - 1].SetRewardType(rewardType);
          infoSet[i - 1].SetRewardValue(rewardValueString);
				}
			}
		}

		//
		// RewardInfo !!!
		//
    public class RewardInfo
    {
			[SerializeField]
			protected string locName;
			[SerializeField]
			protected string locDesc;
			[SerializeField]
			protected string icon;
			[SerializeField]
			protected UIAtlas atlas;
			[SerializeField]
			protected RewardType rewardType;
      [SerializeField]
      protected string rewardValue;

			/// <summary>
			/// The stored value is a key that is passed through Util.GetLoc on each call, not
			/// display text.
			/// </summary>
			public string GetLocName()
			{
				return Util.GetLoc(locName);
			}
			public string GetLocDesc()
			{
				return Util.GetLoc(locDesc);
			}
			public void SetLocName(string newVal)
			{
				locName = newVal;
			}
			public void SetLocDesc(string newVal)
			{
				locDesc = newVal;
			}
			public void SetRewardType(RewardType newVal)
			{
				rewardType = newVal;
			}
			public void SetRewardValue(string newVal)
			{
				rewardValue = newVal;
			}

			public UIAtlas GetAtlas()
			{
				return atlas;
			}
			public string GetIcon()
			{
				return icon;
			}
			public RewardType GetRewardType()
			{
				return rewardType;
			}
			public string GetRewardValue()
			{
				return rewardValue;
			}
			public void Obtain()
			{
			}
		} // RewardInfo class

		//
		// Info !!!
		//
    [System.Serializable]
    public class Info : RewardInfo
    {
      [SerializeField]
      private int levelReq = 1;
      [SerializeField]
      private bool isMilestone;

			public Info prevReward;
			public Info nextReward;

      public int GetLevelReq() { return levelReq; }
      public bool IsMilestone() { return isMilestone; }
    } // Info class

		//
		// RewardType enum !!!
		//
    public enum RewardType
    {
      /// <summary>
      /// Declaration order fixes the numbers parsed in UpdateSwrveDataLevelRewards, from 0 for Gems
      /// to 6 for RunDistanceMod, so reordering the members changes what the remote data means.
      /// </summary>
      Gems,
      Coins,
      RobotHP,
      RobotDamage,
      RobotSkill,
      StoreItem,
      RunDistanceMod
    }
  }
}
