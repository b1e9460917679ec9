/*
 * A draggable attack card. Starting a drag lifts the card into the drag root at the touch point
 * and announces the selection. Dropping it over a group of slots puts the attack into the first
 * slot whose color matches and announces the assignment. Clicking announces the card, and Toggle
 * switches dragging on or off.
 */
using System.Collections;
using UnityEngine;

namespace LORVINEX
{
public class AttackDragDropItem : UIDragDropItem
{
  [HideInInspector]
  public InfoRobotAttack info;
  
  public UIWidget widgetEquipped;
  public UIPlayTween deactivateTween;
  
  private UIToggle selectedToggle;
  private UIToggle parentSelectedToggle;

  // Sent when the drag event starts.
  protected override void OnDragDropStart()
  {
    // Sets up the drag here without calling the base: input on the card is blocked, its parent and
    // layout containers are remembered, and it is moved under the drag root.
    if (mDragScrollView != null)
    {
      mDragScrollView.enabled = false;
    }

    if (mButton != null)
    {
      mButton.isEnabled = false;
    }
    else if (mCollider != null)
    {
      mCollider.enabled = false;
    }

    mTouchID = UICamera.currentTouchID;
    mParent = mTrans.parent;
    mRoot = NGUITools.FindInParents<UIRoot>(mParent);
    mGrid = NGUITools.FindInParents<UIGrid>(mParent);
    mTable = NGUITools.FindInParents<UITable>(mParent);

    if (UIDragDropRoot.root != null)
    {
      mTrans.parent = UIDragDropRoot.root;
    }

    Vector3 pos = UICamera.lastHit.point;
    pos.z = 0f;
    mTrans.position = pos;

    // Tween and spring components are stopped so they do not pull the card away from the pointer.
    TweenPosition pc = GetComponent<TweenPosition>();
    if (pc != null)
    {
      pc.enabled = false;
    }

    SpringPosition sp = GetComponent<SpringPosition>();
    if (sp != null)
    {
      sp.enabled = false;
    }

    NGUITools.MarkParentAsChanged(gameObject);
    
    NotifyMgr nm = GameMgr.Instance.GetNotifyMgr();
    if (nm == null)
      return;

    nm.PostNotify(NotifyType.RobotAttackCardSelected, this);
  }
  
  /// <summary>
  /// Adds delta to this widget's depth and recursively to its children's; a child without a
  /// UIWidget ends that branch, so its own children keep their depth. Depth 5 with delta 10 becomes
  /// 15.
  /// </summary>
  private void AddDepthToUIWidget(UIWidget widget, int delta)
  {
    if (widget == null)
      return;

    widget.depth += delta;

    foreach (Transform child in widget.transform)
    {
      // increment every single child. Regardless if this child is also activated
      AddDepthToUIWidget(child.GetComponent<UIWidget>(), delta);
    }
  }

  // Sent when the drag event ends.
  protected override void OnDragDropRelease(GameObject surface)
  {
    base.OnDragDropRelease(surface);

    if (surface == null)
      return;

    // only children contains AttackDragDropContainer, we should get the parent.
    if (surface.GetComponent<AttackDragDropContainer>() != null)
    {
      if (surface.transform.parent == null)
        return;

      surface = surface.transform.parent.gameObject;

      if (surface == null)
        return;
    }

    Util.Log("Get all containers");
    // The search covers the surface and all its children, so a drop on any slot lets a sibling
    // slot of the right color take the attack.
    AttackDragDropContainer[] adrcList = surface.GetComponentsInChildren<AttackDragDropContainer>();
    if (adrcList.Length <= 0)
      return;

    Util.Log("Got all containers");
    AttackDragDropContainer adrc = null;

    foreach (AttackDragDropContainer container in adrcList)
    {
      Util.Log("Container " + container.name + " color=" + container.color.ToString());
      if (container == null)
        continue;

      if (container.color != info.color)
        continue;

      Util.Log("Found a suitable container");

      adrc = container;

      break;
    }

    if (adrc == null)
      return;

    NotifyMgr nm = GameMgr.Instance.GetNotifyMgr();
    if (nm == null)
      return;

    // assign!
    adrc.SetAttack(info);

    // SetAttack already posts its own assign notification, so listeners hear of this assignment
    // twice: once from the slot and once from this card.
    Hashtable moreInfo = new Hashtable();
    moreInfo.Add("attackinfo", info);
    moreInfo.Add("destination", adrc.gameObject);
    moreInfo.Add("assigned", true);

    nm.PostNotify(NotifyType.RobotLoadoutAssign, this, moreInfo);
  }
  
  public void OnClick()
  {
    NotifyMgr nm = GameMgr.Instance.GetNotifyMgr();
    if (nm == null)
      return;
    
    Hashtable moreInfo = new Hashtable();
    moreInfo.Add("attackinfo", info);
    moreInfo.Add("gameobject", gameObject);
    
    nm.PostNotify(NotifyType.RobotLoadoutClick, this, moreInfo);
  }
  
  public void SetSelected(bool isSelected)
  {
  }

  public void Toggle(bool isActive)
  {
    // Enables or disables only this drag component; the equipped widget is shown either way, and
    // the tween plays forward when the card is turned off.
    base.enabled = isActive;

    if (widgetEquipped != null && widgetEquipped.gameObject != null)
      NGUITools.SetActive(widgetEquipped.gameObject, true);

    UIPlayTween uiPlayTween = GetComponent<UIPlayTween>();
    if (uiPlayTween != null)
    {
      uiPlayTween.Play(!isActive);
    }
  }
}
}
