namespace LORVINEX
{
    using UnityEngine;
    using System.Collections;
    using Swrve.ResourceManager;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Daily reward calendar. Prizes come from the game constants and are then overridden per day
    /// from a Swrve resource; today's prize is granted when the hide transition finishes.
    /// </summary>
    public class UIDailyReward : UIBase
    {
        // Swrve fields
        private const string SWRVE_DAILY_REWARD_RES = "DailyReward_v2";

        // Inspector fields
        public UIWidget[]   days;
        public UILabel      reward;

        // Language localization data
        public string       locDay = "UILevelUpDailyReward/Day";

        // Private vars
        private PrizeData[]     prizes;
        private int             currDay;
        private PrizeData       prizeToday;

        // Initialize data from Swrve
        private void Init() {
            // Get default data from game resource constants, copied so the overrides below leave
            // them as they are; without the constants there are no prizes
            DataConstants dataConstants = GameMgr.Instance.GetDataConstants();
            prizes = new PrizeData[0];
            if (dataConstants != null) {
                prizes = Array.ConvertAll(dataConstants.prizes, p => new PrizeData(p));
            }

            // Try to update from Swrve live variables
            try {
                // Any failure here, such as a missing SDK or a bad number format, is
                // caught below, so the defaults from DataConstants stay in effect.
                SwrveResourceManager srm = SwrveComponent.Instance.SDK.ResourceManager;
                SwrveResource sr = srm.GetResource(SWRVE_DAILY_REWARD_RES);
                if (sr != null && sr.Attributes != null) {
                    string[] delimiters = new string[] {" ", ",", "\n"};
                    // Swrve attribute keys are 1-based ("Day1", "Day2", ...) while the prize array
                    // is 0-based, hence the i-1 index.
                    for (int i = 1; i <= prizes.Length; ++i) {
                        string field = "Day" + i;
                        if (sr.Attributes.ContainsKey(field)) {
                            // The attribute value is a type word followed by an amount, e.g. "gems
                            // 50" or "coins,200", which sets the type to Gems and the amount to
                            // 50. An unknown type word leaves the default type but still applies
                            // the amount.
                            string [] words = sr.Attributes[field].Split(delimiters, System.StringSplitOptions.RemoveEmptyEntries);
                            if (words.Length > 0) {
                                if (Util.StringCompare(words[0], "gems") == 0) {
                                    prizes[i-1].type = PrizeType.Gems;
                                } else if (Util.StringCompare(words[0], "coins") == 0) {
                                    prizes[i-1].type = PrizeType.Coins; 
                                }
                            }
                            if (words.Length > 1) {
                                prizes[i-1].amount = System.Convert.ToInt32(words[1]);
                            }
                        }
                    }
                }
            }
            catch (System.Exception e) {
                Util.LogWarning("Something went wrong trying to get " + SWRVE_DAILY_REWARD_RES +"from Swrve");
                Util.LogWarning(e.ToString());
            }
        }

        public override void Show(Hashtable param) 
        {
            // Call base method
            base.Show(param);

            // Get data
            this.Init();

            // Set the current day based on parameter
            if (param != null) {
                if (param.ContainsKey("days")) {
                    // The caller passes a 0-based day index; day 0 shows the first prize.
                    this.currDay = (int)param["days"];
                }
            }

            // Make sure current day things ok
            if (prizes.Length > 0 && this.currDay >= prizes.Length) {
                // Past the last day, the last prize repeats: with 7 prizes, days 7, 8 and so on
                // all give prizes[6].
                this.currDay = prizes.Length-1;
            }

            // Fill data found on screen
            int prizeDay = 1;
            this.prizeToday = null;
            // If there are no prizes, prizeToday stays null and OnFinishedHide grants nothing.
            if (prizes.Length > this.currDay) {
                this.prizeToday = prizes[this.currDay];
                if (this.reward != null) {
                    reward.text = this.prizeToday.ToString();
                }
            }
            // prizeDay is the 1-based day shown on each widget, in inspector order.
            foreach (UIWidget w in this.days) {

                // Reset the tweens
                UITweener[] tweens = w.GetComponents<UITweener>();
                foreach (UITweener t in tweens) {
                    // Tweens are rewound before the staggered ShowDays coroutine plays them
                    // forward, so reopening the screen animates again.
                    t.ResetToBeginning();
                }

                // Set the header texts
                GameObject goPrize = Util.Find( w.gameObject, "CoinsIncomplete" );
                GameObject dayIncomplete = Util.Find(w.gameObject, "DayIncomplete");
                GameObject dayComplete = Util.Find(w.gameObject, "DayComplete");

                // Days incompletes
                if (dayIncomplete != null) {
                    UILabel label = dayIncomplete.GetComponent<UILabel>();
                    if (label != null) {
                        label.text = Util.GetLoc(this.locDay) + " " + prizeDay;
                    }
                }

                // Check if complete
                bool isCompleted = (prizeDay <= this.currDay+1);

                // Activate buttons depending on complete/incomplete status
                NGUITools.SetActive(Util.Find(w.gameObject, "Complete"), isCompleted);
                NGUITools.SetActive(Util.Find(w.gameObject, "Incomplete"), !isCompleted);

                // Days completes
                if (dayComplete != null) {
                    UILabel label = dayComplete.GetComponent<UILabel>();
                    if (label != null) {
                        label.text = Util.GetLoc(this.locDay) + " " + prizeDay;
                    }
                }

                // Set coins text
                if (goPrize != null) {
                    // Widgets beyond the prize count keep whatever prize text the prefab has.
                    if (prizeDay-1 < prizes.Length) {
                        PrizeData prize = prizes[prizeDay-1];
                        UILabel textPrize = goPrize.GetComponent<UILabel>();
                        if (textPrize != null) {
                            textPrize.text = prize.ToString();
                        }
                    }
                }

                // Increment the prize day
                prizeDay++;
            }

            // Start transition to play tweens
            StartCoroutine(this.ShowDays());
        }

        /// <summary>
        /// The reward is granted after the hide animation, not on show. Closing the screen is what
        /// claims it, and Given() then records the claim.
        /// </summary>
        public override void OnFinishedHide()
        {
            // Call base method
            base.OnFinishedHide();

            // Add reward?
            if (this.GetUserDataMgr() != null && this.prizeToday != null) {

                // NOTE: New prize adding method
                this.GetUserDataMgr().EarnedPrize(this.prizeToday, "Daily reward day " + this.currDay, "dreward");

                // Analytics
                Analytics.EventDataBegin();
                Analytics.EventSetName("run.dailyreward");
                string strPrizeType = this.prizeToday.type.ToString();
                string strPrizeAmount = this.prizeToday.amount.ToString();
                Analytics.EventAddData("prize", strPrizeType);
                Analytics.EventAddData("amount", strPrizeAmount);
                Analytics.EventAddData("prizeamount", strPrizeType+strPrizeAmount);
                Analytics.EventDataEnd();
            }

            // Go into state
            if (GameMgr.Instance != null) {
                DailyReward dailyReward = GameMgr.Instance.GetDailyReward();
                if (dailyReward != null) {
                    dailyReward.Given();
                }
            }
        }

        /// <summary>
        /// Managed the playing of the tweens for each of the days
        /// </summary>
        /// <returns>The days.</returns>
        private IEnumerator ShowDays() {
            // Each tween starts 0.1 s after the previous one, giving the cascading reveal across
            // all days.
            yield return new WaitForSeconds(0.1f);
            foreach (UIWidget w in this.days) {
                // Play the tweens
                UITweener[] tweens = w.GetComponents<UITweener>();
                foreach (UITweener t in tweens) {
                    t.Play(true);
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }
    }
}
