using UnityEngine;
using System.Collections;

namespace LORVINEX {
	/// <summary>
	/// The mystery box collected in a run, opened after it: on show the prize is drawn, granted and shown; closing
	/// the box posts UIMysteryBoxClose, which leads on to the summary.
	/// </summary>
	public class UIMysteryBox : UIBase {
		public UILabel lblPrize;

		public override void Show(Hashtable param) {
			DataBoxPrize.PrizeResult result = DataBoxPrize.GetRandomPrize();
			PrizeData prize = new PrizeData();
			prize.type = result.type;
			prize.amount = result.amount;
			GetUserDataMgr().EarnedPrize(prize, "Mystery box", "mysterybox");
			lblPrize.text = prize.ToString();
			base.Show(param);
		}

		public void OnClose() {
			if (!CanClickButtons())
				return;
			GetNotifyMgr().PostNotify(NotifyType.UIMysteryBoxClose, this);
			Hide();
		}
	}
}
