using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LORVINEX {

/// <summary>
/// Swipe prompt sequence; reports how many swipes succeeded out of the total.
/// </summary>
public class UIRobotSwipe : UIBase {

	private List<string> sequenceSwipe = new List<string>();
	private List<GameObject> sequence = new List<GameObject>();
	private string[] directions = { "up", "down", "left", "right" };

	private int currIndex;
	private int total;

	void OnEnable()
	{
		NotifyMgr mgr = GetNotifyMgr();
		if (mgr != null) {
			mgr.AddListener(NotifyType.FollowShapeDone, OnFollowShapeDone);
		}
	}

	void OnDisable()
	{
		NotifyMgr mgr = GetNotifyMgr();
		if (mgr != null) {
			mgr.RemoveListener(NotifyType.FollowShapeDone, OnFollowShapeDone);
		}
	}
	
	public override void Show(Hashtable param)
	{
		base.Show(param);
		if (param == null || !param.ContainsKey("list")) {
			// select random if not specified
			int index = Random.Range(0, directions.Length);
			ShowSet(new string[]{directions[index]});
			total = 1;
			return;
		}

		// a goto is specified by the list
		string[] list = (string[])param["list"];
		ShowSet(list);
		total = list.Length;
	}

	public void ShowSet(string[] names)
	{
		currIndex = 0;
		sequence.Clear();
		sequenceSwipe.Clear();
		foreach (string s in names) {
			GameObject go = Util.Find(this.gameObject, s);
			// Names with no matching child are dropped, so sequence can be shorter than total.
			if (!go) {
				continue;
			}
			sequence.Add(go);
		}

		// start playing animations
		if (sequence.Count > 0) {
			sequence[0].SetActive(true);
		}
	}
	
	public void NotifyDone()
	{
		Hashtable param = new Hashtable();
		if (param == null) {
			return;
		}
		// currIndex counts successful swipes, e.g. failing the third of five reports success 2,
		// total 5.
		param.Add("success", currIndex);
		param.Add("total", total);

		GetNotifyMgr().PostNotify(NotifyType.UIRobotSwipeDone, this, param);
	}

	private void OnFollowShapeDone(Notify n)
	{
		// check for data
		if (n == null || n.data == null) {
			return;
		}
		if (!n.data.ContainsKey("issuccess") || !n.data.ContainsKey("gameobject")) {
			return;
		}
		
		// get it back
		bool isSuccess = (bool)n.data["issuccess"];
		GameObject go = (GameObject)n.data["gameobject"];
		
		if (go == null) {
			return;
		}
		
		// Any failure ends the whole sequence at once.
		if (isSuccess && go) {
			sequenceSwipe.Add("Slash" + go.name);
			currIndex ++;
			
			// if the entire sequence is done, then turn off animations
			if (currIndex >= sequence.Count) {
				
				Util.Log("Swipe Success, done");
				NotifyDone();
				Hide();
			} else {
				
				// turn off go and turn on the next one in the list
				Util.Log("Swipe Success, starting next one: " + sequence[currIndex].name);
				sequence[currIndex].SetActive(true);
								

				// need to start it manually, since it was already enabled when we toggled it on (whyyyy)
				sequence[currIndex].SendMessage("Init");
			}
		} else {
			// sequence failed.. and exit
			Util.Log("Swipe sequence failed");

			// NotifySwipeDone
			NotifyDone();
			Hide();
		}
	}
}

} // namespace LORVINEX
