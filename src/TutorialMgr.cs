using System;
using System.Collections.Generic;

using UnityEngine;

namespace LORVINEX
{
	/// <summary>
	/// Tutorial mgr.
	/// </summary>
	public class TutorialMgr
	{
		/// <summary>
		/// Only one step is active at a time. A non-null currStep makes new tutorials queue and
		/// makes Update poll for completion.
		/// </summary>
		private TutorialStep currStep;

		public string currentTutorialName = string.Empty;

		private List<GameObject> tutorialObjects = new List<GameObject>();
		private Queue<GameObject> tutorialQueue = new Queue<GameObject>();

		private DataTutorialConfig tutorialConfig;

		// an outside mech can call tut renabled.. otherwise mix in its own behaviour
		public bool TutorialEnabled(string name)
		{
			// the data only returns a list of known tutorials
			if (tutorialConfig == null) {
				// Loaded on first use and then kept. If the asset is missing, every call tries the
				// load again.
				tutorialConfig = Resources.Load<DataTutorialConfig>("DataTutorialConfig");
			}

			if (tutorialConfig == null)
				return false;

			// A name not listed in the config counts as disabled here, while StartTutorial lets
			// unlisted names run.
			foreach (DataTutorialConfig.Info info in tutorialConfig.tutorials) {
				if (info.prefsName == name)
					return info.enabled;
			}

			return false;
		}

		public void StartTutorial(string name)
		{
			StartTutorial(name, false);
		}

		public void StartTutorial(string name, bool ignoreQueue)
		{

			// the data only returns a list of known tutorials
			if (tutorialConfig == null) {
				tutorialConfig = Resources.Load<DataTutorialConfig>("DataTutorialConfig");
			}

			if (tutorialConfig == null)
				return;

			foreach (DataTutorialConfig.Info info in tutorialConfig.tutorials) {
				if (info.prefsName == name && !info.enabled)
					return;
			}

			// if we already have an active tutorial, then queue it for when it's finished
			if (AnyTutorialEnabled() && !ignoreQueue)
			{
				// Only names that match a registered holder object itself can be queued. A step
				// found deeper inside a holder cannot.
				Util.LogWarning("Enqueue: " + name + ", status: " + EnqueueTutorial(name));
				return;
			}

			// Set before the search, so the name changes even when no step is found and nothing
			// starts.
			currentTutorialName = name;

			TutorialStep step = null;
			foreach (GameObject go in tutorialObjects) {
				if (go == null)
					continue;

				// if this is the object itself..
				if (go.name == name) {
					// The first child carrying a TutorialStep is taken. The outer loop keeps
					// going, so a later match can still replace it.
					foreach (Transform childTrans in go.transform) {
						step = childTrans.GetComponent<TutorialStep>();
						if (step != null) {
							break;
						}
					}
				}

				// otherwise search for the object in the children and send a tut step!
				GameObject target = Util.Find(go, name);
				if (target != null) {
					step = target.GetComponent<TutorialStep>();
					if (step != null) {
						break;
					}
				}
			}

			if (step == null)
				return;
			
			// Exit runs before the new Enter. This only happens when ignoreQueue forces a start
			// over an active step.
			if (currStep != null)
				currStep.Exit();
			
			currStep = step;
			currStep.Enter();
		}

		// register a game object (direct or indirect parent is fine)
		// that has the tutorial step in it at some point
		public void RegisterTutorialHolder(GameObject go)
		{
			if (go == null)
				return;
			
			tutorialObjects.Add(go);
		}
		
		/// <summary>
		/// Update if needed and evaluate logic.
		/// </summary>
		public void Update()
		{
			if (currStep == null) {
				// check the tutorialQueue

				if (tutorialQueue == null)
					return;
				
				if (tutorialQueue.Count <= 0)
					return;

				// One queued tutorial starts per Update. If no step is found for it, that entry is
				// dropped.
				StartTutorial(tutorialQueue.Dequeue().name);

				return;
			}

			if (currStep.IsDone())
			{
				Advance();
			}
		}

		/// <summary>
		/// Determines if we need to pause game.
		/// </summary>
		/// <returns><c>true</c> if we need to pause game; otherwise, <c>false</c>.</returns>
		public bool ShouldPauseGame()
		{
			if (currStep == null)
				return false;

			if (currStep.info == null)
				return false;

			return currStep.info.pauseGame;
		}
		
		/// <summary>
		/// Determines if this tutorial mgr instance has an active step
		/// </summary>
		/// <returns><c>true</c> if is active; otherwise, <c>false</c>.</returns>
		public bool IsActive()
		{
			return (currStep != null);
		}
		
		/// <summary>
		/// Gets the only active user interface widgets.
		/// </summary>
		/// <returns>The only active user interface widgets.</returns>
		public string GetOnlyActiveUIWidgets()
		{
			if (currStep != null && currStep.info != null)
				return currStep.info.onlyActiveUIWidgets;

			return string.Empty;
		}

		public bool AnyTutorialEnabled()
		{
			if (currStep != null)
				return true;

			return false;
		}

		/// <summary>
		/// Advance the current step
		/// </summary>
		public void Advance()
		{
			if (currStep == null)
				return;

			// currStep.info must be non-null here. The done flag is saved only when the step asks
			// for it, and the next step enters before currStep moves to it.
			currStep.Exit();
			TutorialStep nextStep = currStep.GetNext();
			if (currStep.info.storeTutorialProgress) {
				GameMgr.GetUDM().SetInt(currStep.info.prefsDoneFlag, 1);
			}

			// if next step is not null, then enter the next step
			// this is used to finish completing a step before moving to the next
			if (nextStep != null)
			{
				nextStep.Enter();
				currStep = nextStep;
			}
			else
			{
				currStep = null;
			}
		}

		/// <summary>
		/// Stop this instance. no clean up
		/// </summary>
		public void Stop()
		{
			// The queue is left untouched, so the next Update starts the next queued tutorial.
			if (currStep == null)
				return;
			
			currStep.Exit();

			currStep = null;
			currentTutorialName = string.Empty;
		}

		private bool EnqueueTutorial(string name)
		{
			if (string.IsNullOrEmpty(name))
				return false;

			if (tutorialQueue == null)
				tutorialQueue = new Queue<GameObject>();

			if (tutorialObjects == null)
			{
				Util.LogWarning("TutorialMgr: Enqueue: tutorialObjects is null");
				return false;
			}

			bool addSuccess = false;
			foreach(GameObject go in tutorialObjects) {
				// Matching stops at the first holder with this name, and a holder already in the
				// queue is not added again. A holder destroyed by a scene change is skipped.
				if (go != null && go.name == name) {
					if(tutorialQueue.Contains(go))
					{
						Util.LogWarning("TutorialMgr: did not add " + name + " because it's already enqueued!");
						return false;
					}

					tutorialQueue.Enqueue(go);
					Util.LogWarning("Enqueued tutorial " + name);
					addSuccess = true;
					break;
				}
			}

			return addSuccess;
		}
	}
}
