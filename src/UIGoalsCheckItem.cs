/*
 * Shows one goal row either as complete or as an in-progress count, finding its named child
 * objects again on each call.
 */
namespace LORVINEX
{
using UnityEngine;

public class UIGoalsCheckItem : ALTBehaviour {
    public UIWidget box;
    public UIWidget check;

    public UILabel label;

    private const string NAME_COMPLETE = "Complete";
    private const string NAME_INCOMPLETE = "Incomplete";
    private const string NAME_TOTAL = "Total";
    private const string NAME_CURRENT = "Subtotal";

    /// <summary>
    /// Shows the Complete child and hides Incomplete; the count labels are left as they were.
    /// </summary>
    public void SetCompleted() {
        GameObject goComplete = Util.Find(this.gameObject, NAME_COMPLETE);
        GameObject goIncomplete = Util.Find(this.gameObject, NAME_INCOMPLETE);
        NGUITools.SetActive(goComplete, true);
        NGUITools.SetActive(goIncomplete, false);
    }

    /// <summary>
    /// Example: current 2 and total 5 shows Incomplete with Subtotal "2" and Total "5".
    /// </summary>
    public void UpdateTracker(int current, int total) {
        GameObject goComplete = Util.Find(this.gameObject, NAME_COMPLETE);
        GameObject goIncomplete = Util.Find(this.gameObject, NAME_INCOMPLETE);
        NGUITools.SetActive(goComplete, false);
        NGUITools.SetActive(goIncomplete, true);
        

        // A one-step goal gets no count, so Incomplete is hidden too and neither state child is
        // shown.
        if (total == 1) {
            NGUITools.SetActive(goIncomplete, false);
            return;
        }

        // The "Subtotal" child shows current and the "Total" child shows total.
        GameObject goCurrent = Util.Find(goIncomplete, NAME_CURRENT);
        GameObject goTotal = Util.Find(goIncomplete, NAME_TOTAL);

        if (goCurrent != null) {
            UILabel lbl = goCurrent.GetComponent<UILabel>();
            if (lbl != null) {
                lbl.text = current.ToString();
            }
        }

        if (goTotal != null) {
            UILabel lbl = goTotal.GetComponent<UILabel>();
            if (lbl != null) {
                lbl.text = total.ToString();
            }
        }
    }
}
}
