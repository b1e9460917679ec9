/*
 * A loadout slot that holds one robot attack, shows its icon and announces each change: replacing
 * an attack posts an unassign for the old one and then an assign for the new one, while clearing
 * posts only the unassign.
 */
using System.Collections;
using UnityEngine;

namespace LORVINEX
{
public class AttackDragDropContainer : ALTBehaviour
{
  [HideInInspector]
  public InfoRobotAttack info;

  public UISprite icon;
  public RobotAttackColor color;

  void Start()
  {
    // If an attack is already set, this posts an unassign and then an assign for that same attack.
    SetAttack(info);
  }
  
  void OnEnable()
  {
    if (icon != null)
    {
      icon.enabled = false;
    }
  }
  
  void OnDisable()
  {
  
  }

  public void SetAttack(InfoRobotAttack newInfo)
  {
    if (info != null)
    {
      PostAssign(false);
    }

    info = newInfo;

    if (info == null)
    {
      if (icon != null)
        icon.enabled = false;
      return;
    }

    if (icon != null)
    {
      if (string.IsNullOrEmpty(info.icon))
      {
        icon.enabled = false;
      }
      else
      {
        icon.enabled = true;
        icon.spriteName = info.icon;
      }
    }

    PostAssign(true);
  }

  // clear button clicked!!
  public void OnClick()
  {
    SetAttack(null);
  }

  /// <summary>
  /// Does nothing without an attack or a notify manager; listeners read the keys attackinfo,
  /// destination and assigned.
  /// </summary>
  private void PostAssign(bool isAssigned)
  {
    if (info != null)
    {
      NotifyMgr nm = GameMgr.Instance.GetNotifyMgr();
      if (nm == null)
        return;

      Hashtable moreInfo = new Hashtable();
      moreInfo.Add("attackinfo", info);
      moreInfo.Add("destination", gameObject);
      moreInfo.Add("assigned", isAssigned);

      nm.PostNotify(NotifyType.RobotLoadoutAssign, this, moreInfo);
    }
  }
}
}
