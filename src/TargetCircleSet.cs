/*
 * Runs a round of tap targets chosen from the TargetCircle children found at Start, which are all
 * deactivated there. ShowTargets subscribes to TimingCircleDone, caps the requested count at the
 * number of children and readies the timer; Update then activates one unused circle per interval
 * until targetTotal have been shown. Each result from one of this set's circles becomes a score,
 * and once targetTotal scores are in, their average is posted as TimingCircleSetDone with the
 * score and transform lists. GetTargets instead reports every circle at once with full scores,
 * without waiting for taps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LORVINEX
{

public class TargetCircleSet : LORVINEX.ALTBehaviour 
{
    /// <summary>
    /// goSet and transSet are filled together, so the same index refers to the same circle in both;
    /// scoreSet is filled in the order results arrive.
    /// </summary>
    private List<GameObject> childCircles = new List<GameObject>();
    private List<float> scoreSet = new List<float>();
    private List<GameObject> goSet = new List<GameObject>();
    private List<Transform> transSet = new List<Transform>();
    private List<int> shownTargets = new List<int>();

    private int targetTotal = 0;
    private int targetShown = 0;
    private Counter timer = new Counter();
    public float interval = 1.0f;

    public void GetTargets(int targetCount)
    {
        if(this.gameObject == null)
        {
            return;
        }

        Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

        transSet.Clear();
        scoreSet.Clear();
        goSet.Clear();

        this.gameObject.SetActive(true);

        List<GameObject> pickedList = new List<GameObject>();
        // Starting at a random index and wrapping around gives a random start but keeps child
        // order after it. Example: 4 children and rand 2 visit indices 2, 3, 0, 1.
        int rand = Random.Range(0, childCircles.Count);

        for(int i = 0; i < childCircles.Count; ++i)
        {
            int index = (rand + i) % childCircles.Count;
            var circle = childCircles[index];

            if(circle == null)
            {
                continue;
            }

            if(pickedList.Contains(circle))
            {
                continue;
            }

            pickedList.Add(circle);
            goSet.Add(circle);
            transSet.Add(circle.transform);
            scoreSet.Add(1.0f);
        }

        // The total is the number of distinct non-null children picked.
        targetTotal = pickedList.Count;

        NotifyMgr nm = GetNotifyMgr();
        if(nm != null)
        {
            Hashtable data = new Hashtable();
            data.Add("gameobject", this.gameObject);
            // Accuracy and every score are 1.0 here, since no taps are involved.
            data.Add("accuracy", 1.0f);
            data.Add("score_set", scoreSet);
            data.Add("trans_set", transSet);

            Util.Log("GetTargets: post notify");

            nm.PostNotify(NotifyType.TimingCircleSetDone, this, data);
        }
    }

    public GameObject GetRandomTarget()
    {
        if(this.gameObject == null)
        {
            return null;
        }

        // Returns the first non-null child from a random start, or null when there is none.
        int rand = Random.Range(0, childCircles.Count);

        for(int i = 0; i < childCircles.Count; ++i)
        {
            int index = (rand + i) % childCircles.Count;
            var circle = childCircles[index];

            if(circle == null)
            {
                continue;
            }

            return circle;
        }

        return null;
    }

    public void ShowTargets(int targetCount)
    {
        if(this.gameObject == null)
        {
            return;
        }

        NotifyMgr nm = GetNotifyMgr();
        if(nm != null)
        {
            // The listener is added each time ShowTargets runs and removed in OnDisable.
            nm.AddListener(NotifyType.TimingCircleDone, OnTimingCircleDone);
        }

        Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

        this.gameObject.SetActive(true);

        goSet.Clear();
        transSet.Clear();
        scoreSet.Clear();

        targetTotal = targetCount;

        if(targetTotal > childCircles.Count)
        {
            targetTotal = childCircles.Count;
        }

        targetShown = 0;

        shownTargets.Clear();

        timer.SetLimit(interval);
        timer.ForceReady();
    }

    /// <summary>
    /// Perfect scores 1, Early and Late 0.5, and Miss, Null and any other value 0. Example:
    /// Perfect, Late and Miss average to 0.5.
    /// </summary>
    private float TimingToFloat(TimingResult r)
    {
        switch(r)
        {
        case TimingResult.Null:
            return 0.0f;
        case TimingResult.Early:
            return 0.5f;
        case TimingResult.Perfect:
            return 1.0f;
        case TimingResult.Late:
            return 0.5f;
        case TimingResult.Miss:
            return 0.0f;
        }

        return 0.0f;
    }

    private void Start()
    {
        foreach(Transform child in this.transform)
        {
            if(child == null)
            {
                continue;
            }

            if(child.gameObject == null)
            {
                continue;
            }

            if(child.GetComponent<TargetCircle>() == null)
            {
                continue;
            }

            childCircles.Add(child.gameObject);
            child.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // After a completed round both counters are zeroed, so this check stops spawning until
        // ShowTargets runs again.
        if(targetShown >= targetTotal)  //have shown enough target circles
        {
            return;
        }

        // A circle is shown only on a frame where the timer reports ready, and Reset after each
        // shown circle starts the next interval.
        if(!timer.IsReady())
        {
            timer.Update(Time.unscaledDeltaTime);
            return;
        }

        int rand = Random.Range(0, childCircles.Count);

        for(int i = 0; i < childCircles.Count; ++i)
        {
            int index = (rand + i) % childCircles.Count;
            var circle = childCircles[index];

            if(circle == null)
            {
                continue;
            }

            // Circles still active and indices already shown this round are skipped, so no circle
            // appears twice in a round; if none qualifies, the timer stays ready and the search
            // repeats next frame.
            if(circle.activeSelf)
            {
                continue;
            }

            bool exists = false;

            foreach(int targetIndex in shownTargets)
            {
                if(targetIndex == index)
                {
                    exists = true;
                    break;
                }
            }

            if(exists)
            {
                continue;
            }

            circle.SetActive(true);
            goSet.Add(circle);
            transSet.Add(circle.transform);

            TargetCircle tc = circle.GetComponent<TargetCircle>();
            tc.Init();

            shownTargets.Add(index);
            targetShown += 1;
            timer.Reset();

            break;
        }
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        NotifyMgr nm = GetNotifyMgr();
        if(nm != null)
        {
            nm.RemoveListener(NotifyType.TimingCircleDone, OnTimingCircleDone);
        }
    }

    private void OnTimingCircleDone(Notify n)
    {
        Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

        if(n == null || n.data == null)
        {
            return;
        }

        if(!n.data.ContainsKey("gameobject"))
        {
            return;
        }

        if(!n.data.ContainsKey("result"))
        {
            return;
        }

        GameObject go = (GameObject)n.data["gameobject"];
        // The result is read back through int, as the circle classes store their enum result in
        // the notification data.
        TimingResult result = (TimingResult)((int)n.data["result"]);

        if(go == null)
        {
            return;
        }

        int index = 0;
        bool exists = false;

        // index ends as the circle's position in goSet and is used below to replace its entry in
        // transSet.
        foreach(GameObject goCircle in goSet)
        {
            if(go == goCircle)
            {
                exists = true;
                break;
            }

            ++index;
        }

        // Results from circles this set has not shown are ignored.
        if(!exists)
        {
            return;
        }

        scoreSet.Add(TimingToFloat(result));

        // For a miss, the transform reported for that circle becomes its child named "Miss", when
        // Util.Find returns one.
        if(result == TimingResult.Miss)
        {                
            var t = Util.Find(go, "Miss");

            if(t != null)
            {
                if(t.transform != null)
                {
                    if(index < transSet.Count)
                    {
                        transSet[index] = t.transform;
                    }
                }
            }
        }

        // Completion is counted by scores received, not by which circles answered. Example:
        // targetTotal 3 with scores 1, 0.5 and 0 posts accuracy 0.5.
        if(scoreSet.Count >= targetTotal)
        {
            Util.Log("OnTimingCircleDone " + scoreSet.Count + "; " + targetTotal);

            float sum = 0.0f;
            foreach(float f in scoreSet)
            {
                sum += f;
            }

            float total = sum/scoreSet.Count;

            NotifyMgr nm = GetNotifyMgr();
            if(nm != null)
            {
                Hashtable data = new Hashtable();
                data.Add("gameobject", this.gameObject);
                data.Add("accuracy", total);
                data.Add("score_set", scoreSet);
                data.Add("trans_set", transSet);

                nm.PostNotify(NotifyType.TimingCircleSetDone, this, data);

                // The counters are reset only when a NotifyMgr exists; scoreSet is cleared in both
                // cases.
                targetShown = 0;
                targetTotal = 0;
            }

            // The notification holds this same list, so receivers that keep it see it emptied
            // here.
            scoreSet.Clear();
        }
    }
}

}
