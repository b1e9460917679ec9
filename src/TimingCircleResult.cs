/*
 * Shows a localized Perfect or Miss popup through HUDText when a TimingCircleDone notification
 * names an object whose name equals targetName; Early, Late and other results show nothing. Before
 * showing it, GetTarget looks that name up under the kaiju of the current "robot" game state and
 * briefly enables UIFollowTarget so the popup moves over that object. The listener is added in
 * OnEnable and removed in OnDisable.
 */
using UnityEngine;

namespace LORVINEX
{
public class TimingCircleResult : ALTBehaviour 
{
    public string targetParentName;
    public string targetName;
    private GameObject target;
    private HUDText hudText;
    private UIFollowTarget follow;

    private void Start()
    {
        hudText = GetComponent<HUDText>();
        follow = GetComponent<UIFollowTarget>();
    }

    private void GetTarget()
    {
        var gsMgr = GetGameStateMgr();

        if(gsMgr == null)
        {
            return;
        }

        // The lookup happens only while the current state is named "robot"; in any other state the
        // popup is shown without moving.
        if(gsMgr.GetCurrentStateName() != "robot")
        {
            return;
        }

        // The state named "robot" is expected to be a GSRobot.
        var gs = (GSRobot)gsMgr.GetCurrentState();

        if(gs == null)
        {
            return;
        }

        var goKaiju = gs.GetGOKaiju();

        if(goKaiju == null)
        {
            return;
        }

        target = Util.Find(goKaiju, targetName);

        if(follow != null && target != null)
        {
            follow.uiCamera = UICamera.mainCamera;
            follow.gameCamera = Camera.main;
            follow.target = target.transform;
            follow.enabled = true;

            // Following is switched off after 0.1 seconds, so the popup tracks the target only
            // briefly.
            Invoke("DisableFollowTarget", 0.1f);
        }
    }

    void DisableFollowTarget()
    {
        if (follow != null)
        {
            follow.enabled = false;
        }
    }

    private void OnEnable()
    {
        NotifyMgr nm = GetNotifyMgr();
        if(nm != null)
        {
            nm.AddListener(NotifyType.TimingCircleDone, OnTimingCircleDone);
        }
    }

    private void OnDisable()
    {
        NotifyMgr nm = GetNotifyMgr();
        if(nm != null)
        {
            nm.RemoveListener(NotifyType.TimingCircleDone, OnTimingCircleDone);
        }
    }

    public void OnTimingCircleDone(Notify n)
    {
        if(n == null)
        {
            return;
        }

        if(n.data == null)
        {
            return;
        }

        if(!n.data.Contains("gameobject"))
        {
            return;
        }

        GameObject go = (GameObject)n.data["gameobject"];

        if(go == null)
        {
            return;
        }

        if(go.name != targetName)
        {
            return;
        }

        string text = string.Empty;
        // The result is read through int, as the circle classes store their enum result in the
        // notification data.
        TimingResult result = (TimingResult)(int)n.data["result"];

        switch(result)
        {
        case TimingResult.Perfect:
            text = Util.GetLoc("UIRobot/PopUp_Perfect");
            break;
        case TimingResult.Miss:
            text = Util.GetLoc("UIRobot/PopUp_Miss");
            break;
        }

        // Results without popup text end here, before any target lookup.
        if(text == string.Empty)
        {
            return;
        }

        GetTarget();

        hudText.Add(text, Color.white, 0.5f);
    }

}

}
