/*
 * Keeps the player's cosmetic choices: a pool of minion skins from which each read picks one at
 * random, one stored skin per sentai colour, and the current and previous runner trail. Runner
 * skins and trails live in the user data store under PrefsTypes keys, so each get reads that store
 * and each set writes it. The minion pool lives only in this object's list. Reads of the trail and
 * minion properties also refresh the cached fields that the setters copy into the "previous"
 * values.
 */
using System;

// wrapper class for skins
// similar in idea to an inventory mgr

namespace LORVINEX
{
	public class SkinMgr
	{
		// minion
		private string previousMinionSetName;
		private string currentMinionSetName;
		private string currentRunnerSkin;
		private string previousRunnerSkin;
		private string currentRunnerTrail;
		private string previousRunnerTrail;

		public SkinMgr()
		{
		}

		/// <summary>
		/// Starts with only the default skin. Duplicates are kept, so a skin equipped twice is
		/// picked twice as often: with {Default, X, X}, X comes back two times in three.
		/// </summary>
		private System.Collections.Generic.List<string> equippedMinionSkins = new System.Collections.Generic.List<string>{StringConstants.SkinNameDefault};
		public string PreviousMinionSetName
		{
			get{ return previousMinionSetName; }
			set{ previousMinionSetName = value; }
		}

		public string CurrentMinionSetName
		{
			// return a random selected minionskin!
			get
			{
				// Range with int arguments excludes the upper bound, so the index runs from 0 to
				// Count-1. Each read picks anew and caches the result.
				currentMinionSetName = equippedMinionSkins[UnityEngine.Random.Range(0, equippedMinionSkins.Count)];
				return currentMinionSetName;
			}
			set
			{
				// hmm... saving non-array minion skin to prefs...
				// use in-game overrides for setting minions
				if( GameMgr.GetUDM() != null)
					GameMgr.GetUDM().SetString(PrefsTypes.CurrentMinionSkin, value);

				// The previous name is the last value read or set here, so after a read it is the
				// random pick rather than a stored value.
				previousMinionSetName = currentMinionSetName;
				currentMinionSetName = value;
			}
		}

		/// <summary>
		/// Returns null when there is no user data store or the colour has no mapping. Otherwise it
		/// returns the stored skin, or that colour's default if none is stored.
		/// </summary>
		public string GetCurrentRunnerSkin(SentaiSkinPref sentai)
		{
			UserDataMgr udm = GameMgr.GetUDM();
			if(udm == null)
				return null;

			string skinPrefsName = null;
			string defaultSkin = null;

			switch(sentai)
			{
			case SentaiSkinPref.RedSkin:
				skinPrefsName = PrefsTypes.RedSkin;
				defaultSkin = StringConstants.SkinRedDefault;
				break;
			case SentaiSkinPref.BlueSkin:
				skinPrefsName = PrefsTypes.BlueSkin;
				defaultSkin = StringConstants.SkinBlueDefault;
				break;
			case SentaiSkinPref.PinkSkin:
				skinPrefsName = PrefsTypes.PinkSkin;
				defaultSkin = StringConstants.SkinPinkDefault;
				break;
			case SentaiSkinPref.GreenSkin:
				skinPrefsName = PrefsTypes.GreenSkin;
				defaultSkin = StringConstants.SkinGreenDefault;
				break;
			case SentaiSkinPref.YellowSkin:
				skinPrefsName = PrefsTypes.YellowSkin;
				defaultSkin = StringConstants.SkinYellowDefault;
				break;
			default:
				break;
			}

			if(string.IsNullOrEmpty(skinPrefsName) || string.IsNullOrEmpty(defaultSkin))
				return null;

			return udm.GetString(skinPrefsName, defaultSkin);
		}

		public void SetCurrentRunnerSkin(SentaiSkinPref sentai, string setName)
		{
			UserDataMgr udm = GameMgr.GetUDM();
			if(udm == null)
				return;

			string skinPrefsName = null;
			string skinName = setName;
			string defaultSkin = null;
			switch(sentai)
			{
			case SentaiSkinPref.RedSkin:
				skinPrefsName = PrefsTypes.RedSkin;
				defaultSkin = StringConstants.SkinRedDefault;
				break;
			case SentaiSkinPref.BlueSkin:
				skinPrefsName = PrefsTypes.BlueSkin;
				defaultSkin = StringConstants.SkinBlueDefault;
				break;
			case SentaiSkinPref.PinkSkin:
				skinPrefsName = PrefsTypes.PinkSkin;
				defaultSkin = StringConstants.SkinPinkDefault;
				break;
			case SentaiSkinPref.GreenSkin:
				skinPrefsName = PrefsTypes.GreenSkin;
				defaultSkin = StringConstants.SkinGreenDefault;
				break;
			case SentaiSkinPref.YellowSkin:
				skinPrefsName = PrefsTypes.YellowSkin;
				defaultSkin = StringConstants.SkinYellowDefault;
				break;
			default:
				break;
			}

			if(string.IsNullOrEmpty(skinPrefsName) || string.IsNullOrEmpty(defaultSkin))
				return;

			// A null or empty name stores the colour's default rather than clearing the entry.
			if(string.IsNullOrEmpty(skinName))
				skinName = defaultSkin;
			
			udm.SetString(skinPrefsName, skinName);

			Util.LogWarning("Set sentai skin " + skinName);
		}

		// use this when something like a purchase has been made and you equip a minion skin naow
		// by default, the minion skin pool only has "Default"
		public void EquipMinionSkin(string skinName)
		{
			equippedMinionSkins.Add(skinName);
		}

		public void UnequipMinionSkin(string skinName)
		{
			// Removes only the first matching entry, so one copy remains if the skin was equipped
			// twice.
			equippedMinionSkins.Remove(skinName);
		}

		#region manage trails
		public string CurrentRunnerTrail
		{
			get
			{
				currentRunnerTrail = GameMgr.GetUDM().GetString(PrefsTypes.CurrentPlayerTrail,  StringConstants.SkinNameDefault);
				return currentRunnerTrail;
			}
			set
			{
				// The cached field holds the trail last read or set through this instance, and
				// that is what gets recorded as previous.
				previousRunnerTrail = currentRunnerTrail;
				// always record the last trail;
				GameMgr.GetUDM().SetString(PrefsTypes.PreviousPlayerTrail, previousRunnerTrail);

				currentRunnerTrail = value;
				GameMgr.GetUDM().SetString(PrefsTypes.CurrentPlayerTrail, currentRunnerTrail);
			}
		}

		public string PreviousRunnerTrail
		{
			get{ 
				// Reads the store each time, so a value set through either setter is seen here.
				previousRunnerTrail = GameMgr.GetUDM().GetString(PrefsTypes.PreviousPlayerTrail, StringConstants.SkinNameDefault);
				return previousRunnerTrail; 
			}
			set{ 
				previousRunnerTrail = value;
				GameMgr.GetUDM().SetString(PrefsTypes.PreviousPlayerTrail, previousRunnerTrail);
			}
		}
		#endregion
	}
}
