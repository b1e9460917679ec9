/*
 * Serializable prize with a type, amount and id, defaulting to zero coins with an empty id.
 */
using UnityEngine;

namespace LORVINEX {
	[System.Serializable]
	public class PrizeData {
		public PrizeType type;
		public int amount;
		public string id;

		public PrizeData() {
			this.type = PrizeType.Coins;
			this.amount = 0;
			this.id = string.Empty;
		}

		public PrizeData(PrizeData p) {
			if (p != null) {
				this.type = p.type;
				this.amount = p.amount;
				this.id = p.id;
			}
		}

		/// <summary>
		/// Formats 120 coins as "120(c)"; types other than coins or gems append the enum name.
		/// </summary>
		public override string ToString() {
			if(type == PrizeType.Coins) {
				return amount.ToString() + "(c)";
			}
			else if(type == PrizeType.Gems) {
				return amount.ToString() + "(g)";
			}
			return amount.ToString() + type.ToString();
		}
	}
}
