namespace LORVINEX
{
using UnityEngine;

/// <summary>
/// UIFTUE run start.
/// </summary>
public class UIFTUERunStart : UIBase
{
    public void OnTap()
    {
        // The tap only posts a notification; listeners decide what starting means.
        GetNotifyMgr().PostNotify(NotifyType.UITapToStart, this);
    }
}
}
