/*
 * Shows a pre-fight title card with a monster's name, description and one portrait chosen from
 * several children. Show restarts a Counter built with 4f, which Update advances by
 * Time.deltaTime. Once it is ready, a generation-finished notification has arrived and IsShowing
 * reports false, Update hides the card and posts UIComicsClicked. isDone then stops further checks
 * until the next Show.
 */
using System.Collections;
using UnityEngine;

namespace LORVINEX {
public class UIRobotTitleCard : UIBase {

	public UILabel kaijuName;
	public UILabel kaijuDesc;
	public GameObject kaijuPortrait;

	private Counter timer = new Counter(4f);
	/// <summary>
	/// Either the run or the robot generation notification sets this; only that handler writes it,
	/// so after the first generation later showings wait only on the timer and IsShowing.
	/// </summary>
	private bool isGenerateFinished;
	private bool isDone;

	void Update()
	{
		if (isDone) {
			return;
		}
		timer.Update(Time.deltaTime);
		if (timer.IsReady() && isGenerateFinished && !IsShowing()) {
			Hide();
			GetNotifyMgr().PostNotify(NotifyType.UIComicsClicked, this);
			timer.Reset();
			isDone = true;
		}
	}

	public void OnEnable()
	{
		NotifyMgr mgr = GetNotifyMgr();
		if (mgr != null) {
			mgr.AddListener(NotifyType.RunGenerateFinished, OnGenerateFinished);
			mgr.AddListener(NotifyType.RobotGenerateFinished, OnGenerateFinished);
		}
	}

	public void OnDisable()
	{
		NotifyMgr mgr = GetNotifyMgr();
		if (mgr != null) {
			mgr.RemoveListener(NotifyType.RunGenerateFinished, OnGenerateFinished);
			mgr.RemoveListener(NotifyType.RobotGenerateFinished, OnGenerateFinished);
		}
	}

	public override void Show(Hashtable param)
	{
		base.Show(param);
		
		// start timer
		timer.Reset();
		isDone = false;
	
		if (param != null) {
			if (param.ContainsKey("kaijuname") && kaijuName != null) {
				kaijuName.text = (string)param["kaijuname"];
			}
			if (param.ContainsKey("kaijudesc") && kaijuDesc != null) {
				kaijuDesc.text = (string)param["kaijudesc"];
			}
			if (param.ContainsKey("kaijusprite") && kaijuPortrait != null) {
				string sprite = (string)param["kaijusprite"];
				// turn off everything else first
				foreach (Transform t in kaijuPortrait.transform) {
					if (Util.StringCompare(t.name, sprite, false) == 0) {
						NGUITools.SetActive(t.gameObject, true);
					} else {
						NGUITools.SetActive(t.gameObject, false);
					}
				}
			}
		}
	}
	
	public void OnGenerateFinished(Notify n)
	{
		isGenerateFinished = true;
	}
}

} // namespace LORVINEX
