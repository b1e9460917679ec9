/*
 * Plays a comic page through a small state machine. Show hides every child whose name contains
 * "Comics", picks the comic index, marks that comic as seen in user data and enters Init. Init
 * finds the page object, plays its tweens and hides its panels. Tween waits until every tween
 * ends, and Wait pauses for the delay or for input before revealing the next panel with its own
 * tweens. Done waits for a generate-finished notification, then hides the screen and posts
 * UIComicsClicked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace LORVINEX
{
	public class UIComics : UIBase
	{
		private const string COMICS_NAME = "Comics";

		[TooltipAttribute("Delay before next panel will be displayed")]
		public float panelDelay = 1f;

		[TooltipAttribute("Use for testing new comics. Set index here. Show UIComics in cheat menu")]
		public int debugFirstIndex = -1;

		[TooltipAttribute("Assign to the widget that will be displayed when all comics panels are shown")]
		public UIWidget widgetContinue;

		/// <summary>
		/// Show clears it only when given WaitGenerate true, and sets it when given false. It keeps
		/// its previous value when that key is absent. Either generate-finished notification also
		/// sets it. Done will not close the screen until it is true.
		/// </summary>
		private bool isGenerateFinished;

		private int comicsIndex;

		private FSM fsm = new FSM();

		/// <summary>
		/// Awake copies panelDelay into this counter's limit, so later changes to panelDelay have
		/// no effect.
		/// </summary>
		private Counter delay = new Counter(1f);

		private List<GameObject> panels = new List<GameObject>();

		/// <summary>
		/// Tweens still playing on the object being revealed. OnTweenEnd removes each one as it
		/// finishes, and the Tween state moves on once this is empty.
		/// </summary>
		private List<UITweener> tweens = new List<UITweener>();

		private GameObject current;

		public UIComics()
		{
		}

		private void Awake()
		{
			this.fsm.AddState("Init", this.InitEnter, this.InitUpdate, null, true);
			this.fsm.AddState("Wait", this.WaitEnter, this.WaitUpdate, null, false);
			this.fsm.AddState("Tween", this.TweenEnter, this.TweenUpdate, null, false);
			this.fsm.AddState("Done", this.DoneEnter, this.DoneUpdate, null, false);
			this.delay.SetLimit(this.panelDelay);
		}

		private void Update()
		{
			this.fsm.Update();
		}

		public void OnEnable()
		{
			NotifyMgr notifyMgr = this.GetNotifyMgr();
			if (notifyMgr != null)
			{
				notifyMgr.AddListener(NotifyType.RunGenerateFinished, this.OnGenerateFinished);
				notifyMgr.AddListener(NotifyType.RobotGenerateFinished, this.OnGenerateFinished);
			}
		}

		public void OnDisable()
		{
			NotifyMgr notifyMgr = this.GetNotifyMgr();
			if (notifyMgr != null)
			{
				notifyMgr.RemoveListener(NotifyType.RunGenerateFinished, this.OnGenerateFinished);
				notifyMgr.RemoveListener(NotifyType.RobotGenerateFinished, this.OnGenerateFinished);
			}
		}

		public override void Show(Hashtable param)
		{
			base.Show(param);
			foreach (Transform child in base.transform)
			{
				if (child == null)
				{
					continue;
				}
				if (child.name.IndexOf(COMICS_NAME) < 0)
				{
					continue;
				}
				NGUITools.SetActive(child.gameObject, false);
			}
			if (this.widgetContinue != null)
			{
				NGUITools.SetActive(this.widgetContinue.gameObject, false);
			}
			this.comicsIndex = 0;
			if (param != null)
			{
				if (param.ContainsKey(COMICS_NAME))
				{
					// The value must be a boxed int, because any other type throws on the cast.
					this.comicsIndex = (int)param[COMICS_NAME];
				}
				if (param.ContainsKey("WaitGenerate"))
				{
					bool waitGenerate = (bool)param["WaitGenerate"];
					if (waitGenerate)
					{
						this.isGenerateFinished = false;
					}
					else
					{
						this.isGenerateFinished = true;
					}
				}
			}
			else if (this.debugFirstIndex >= 0)
			{
				this.comicsIndex = this.debugFirstIndex;
				this.debugFirstIndex = -1;
			}
			UserDataMgr userDataMgr = this.GetUserDataMgr();
			InventoryMgr inventoryMgr = this.GetInventoryMgr();
			if (inventoryMgr == null || inventoryMgr.GetComicsInfo() == null)
			{
				return;
			}
			DataComics.Info[] comicsInfo = inventoryMgr.GetComicsInfo().ToArray();
			for (int i = 0; i < comicsInfo.Length; i++)
			{
				DataComics.Info info = comicsInfo[i];
				if (this.comicsIndex == info.index)
				{
					if (userDataMgr == null)
					{
						break;
					}
					// Writes 1 under the matching entry's key the first time that comic is shown
					// and leaves already-seen entries unchanged.
					if (userDataMgr.GetInt(info.GetKey(), 0) == 0)
					{
						userDataMgr.SetInt(info.GetKey(), 1);
					}
				}
			}
			// Returning early above skips this line, which leaves the state machine in whatever
			// state it was in before.
			this.fsm.SetState("Init", false);
		}

		public void OnGenerateFinished(Notify n)
		{
			this.isGenerateFinished = true;
		}

		public void OnTweenEnd()
		{
			// UITweener.current is the tween whose onFinished is firing, so only that tween is
			// dropped from the list.
			UITweener finished = UITweener.current;
			if (finished == null)
			{
				return;
			}
			int index = -1;
			for (int i = 0; i < this.tweens.Count; i++)
			{
				UITweener tween = this.tweens[i];
				if (tween == finished)
				{
					index = i;
					break;
				}
			}
			if (index >= 0)
			{
				this.tweens.RemoveAt(index);
			}
		}

		public void StartTweens(GameObject go)
		{
			// Replaces the tracked tweens with the UITweeners on go. Each is restarted from the
			// beginning and gets OnTweenEnd as a one-shot finish callback. If go has no tweeners,
			// the list stays empty and the Tween state moves on to Wait at its next update.
			this.tweens.Clear();
			NGUITools.SetActive(go, true);
			UITweener[] components = go.GetComponents<UITweener>();
			for (int i = 0; i < components.Length; i++)
			{
				UITweener tween = components[i];
				tween.ResetToBeginning();
				tween.Play(true);
				EventDelegate.Add(tween.onFinished, this.OnTweenEnd, true);
				this.tweens.Add(tween);
			}
			this.fsm.SetState("Tween", false);
		}

		public void StartNextPanel()
		{
			bool started = false;
			// Panels are revealed in child order by starting the first inactive one. Once every
			// panel is active, the comic moves to Done.
			foreach (GameObject panel in this.panels)
			{
				if (panel.activeSelf)
				{
					continue;
				}
				this.StartTweens(panel);
				started = true;
				break;
			}
			if (!started)
			{
				this.fsm.SetState("Done", false);
			}
		}

		public void StartComics(int index)
		{
			this.panels.Clear();
			this.tweens.Clear();
			// Pads the index to three digits, so 7 becomes "Comics007".
			string comicName = string.Format("{0}{1,0:D3}", COMICS_NAME, index);
			this.current = Util.Find(base.gameObject, comicName);
			if (this.current == null)
			{
				// InitUpdate calls this every frame while in Init, so a missing page keeps the
				// state machine retrying without leaving Init.
				return;
			}
			// Activates and tweens the page first, then deactivates each child panel so
			// StartNextPanel can reveal them one by one.
			this.StartTweens(this.current);
			foreach (Transform child in this.current.transform)
			{
				if (child == null || child.gameObject == null)
				{
					continue;
				}
				this.panels.Add(child.gameObject);
				NGUITools.SetActive(child.gameObject, false);
			}
		}

		public void InitEnter()
		{
		}

		public void InitUpdate()
		{
			this.StartComics(this.comicsIndex);
		}

		public void DoneEnter()
		{
			if (this.widgetContinue != null && this.comicsIndex > 0)
			{
				NGUITools.SetActive(this.widgetContinue.gameObject, true);
			}
		}

		public void DoneUpdate()
		{
			if (!this.isGenerateFinished)
			{
				return;
			}
			// Comic 0 closes as soon as generation has finished. Any other comic also waits for a
			// touch or a key press.
			if (Input.touchCount <= 0 && !Input.anyKey && this.comicsIndex != 0)
			{
				return;
			}
			this.Hide();
			this.GetNotifyMgr().PostNotify(NotifyType.UIComicsClicked, this);
		}

		public void TweenEnter()
		{
		}

		public void TweenUpdate()
		{
			if (this.tweens.Count == 0)
			{
				this.fsm.SetState("Wait", false);
			}
		}

		public void WaitEnter()
		{
			this.delay.Reset();
		}

		public void WaitUpdate()
		{
			this.delay.Update(Time.deltaTime);
			// A touch or key press skips the rest of the delay. Otherwise the next panel starts
			// once the counter reports ready.
			if (Input.touchCount > 0 || Input.anyKey || this.delay.IsReady())
			{
				this.StartNextPanel();
			}
		}
	}
}
