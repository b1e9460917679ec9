/*
 * Points at one runner character on the loadout screen. UIRunLoadout calls Init, which subscribes
 * to RunSentaiSelected, hides the sprite and derives runnerName from the prefab name. On the first
 * call, Init also moves this object over the runner found under the scene's RunMode object. When
 * RunSentaiSelected arrives, the sprite shows only if the sender's RunnerGround character name
 * equals runnerName. Exit hides the sprite and unsubscribes.
 */
using UnityEngine;

namespace LORVINEX
{
public class UIRunLoadoutSentaiPointer : ALTBehaviour
{
	/// <summary>
	/// Added to the runner's world position before projection, placing the pointer 0.8 units left
	/// of the runner and 0.4 units above it.
	/// </summary>
	private const float X_OFFSET = -0.8f;
	private const float Y_OFFSET = 0.4f;

	[Tooltip("The prefab of the ground runner this UI is pointing to")]
	public GameObject runnerPrefab;
	
	private GameObject runnerSceneRef;
	
	private string runnerName;
	
	// local cache (to avoid rather expensive runtime GetComponent calls)
	private UISprite sprite;

	public void Init(bool firstInit)
	{
		AddListener();

		if (null == runnerPrefab)
		{
			Util.LogWarning("UIRunLoadoutSentaiPointer: Init: runnerPrefab not found");
			return;
		}

		GetSprite();
		
		// Positioning happens only on the first init and only when the runner is found; later
		// Inits keep the earlier position.
		if (firstInit && GetRunnerPosition())
		{
			PositionSprite();
		}
		
		sprite.enabled = false;

		if (null != runnerName)
		{
			return;
		}
		
		// Worked out once: a prefab named "RedRunner" gives "Red", which must equal
		// RunnerGround.GetCharName for the sprite to show.
		runnerName = runnerPrefab.name.Replace("Runner", string.Empty);
	}
	
	public void Exit()
	{
		GetSprite();
		
		sprite.enabled = false;
		
		RemoveListener();
	}

	#region Notification Related
	
	private void AddListener()
	{
		NotifyMgr nm = GetNotifyMgr();
		if (null == nm)
		{
			Util.LogWarning("UIRunLoadoutSentaiPointer: AddListener: couldn't find nm");
			return;
		}
		nm.AddListener(NotifyType.RunSentaiSelected, OnRunSentaiSelected);
	}

	private void RemoveListener()
	{
		NotifyMgr nm = GetNotifyMgr();
		if (null == nm)
		{
			Util.LogWarning("UIRunLoadoutSentaiPointer: RemoveListener: couldn't find nm");
			return;
		}
		nm.RemoveListener(NotifyType.RunSentaiSelected, OnRunSentaiSelected);
	}

	#endregion
	
	#region Private Methods
	
	// get the runner gameObject in the scene
	private bool GetRunnerPosition()
	{
		if (null == runnerPrefab)
		{
			return false;
		}
		
		GameObject runnerObj = GameObject.Find("RunMode");
		if (null == runnerObj)
		{
			return false;
		}
		
		runnerSceneRef = Util.Find(runnerObj, runnerPrefab.name, true);
		if (null == runnerSceneRef)
		{
			Util.LogWarning("Could not find runner " + runnerPrefab.name + " in scene");
			return false;
		}

		return true;
	}

	private void GetSprite()
	{
		if (null != sprite)
		{
			return;
		}
		
		sprite = gameObject.GetComponent<UISprite>();
		if (null == sprite)
		{
			Util.LogWarning("UIRunLoadoutSentaiPointer: GetSprite: pointer sprite not found");
			return;
		}
	}

	/// <summary>
	/// Projects the offset runner position to the screen with Camera.main. It then maps that screen
	/// point back to world space through the first camera carrying a UICamera, so the pointer lands
	/// over the runner in the UI's space. Nothing moves if no such camera exists.
	/// </summary>
	private void PositionSprite()
	{
		if (null == sprite)
		{
			return;
		}

		Vector3 runnerLocation = runnerSceneRef.transform.position;
		runnerLocation = new Vector3(runnerLocation.x + X_OFFSET, runnerLocation.y + Y_OFFSET, runnerLocation.z);
		
		Vector2 runnerScreenPos = Camera.main.WorldToScreenPoint(runnerLocation);
		
		Camera nguiCamera = null;

		foreach (Camera cameraItem in Camera.allCameras)
		{
			UICamera uiCameraItem = cameraItem.GetComponent<UICamera>();
			if (null == uiCameraItem)
			{
				continue;
			}
			nguiCamera = cameraItem;
			break;
		}
		
		if (null == nguiCamera)
		{
			return;
		}
		
		Vector3 screenToWorldPoint = nguiCamera.ScreenToWorldPoint(runnerScreenPos);

		transform.position = screenToWorldPoint;
	}

	#endregion
	
	#region Event Handling
	
	void OnRunSentaiSelected(Notify n)
	{
		if (null == n)
		{
			return;
		}
		
		GameObject sender = n.sender as GameObject;
		if (null == sender)
		{
			Util.LogWarning("UIRunLoadoutSentaiPointer: sender of notify not gameObject");
			return;
		}
		
		RunnerGround rgScript = sender.GetComponent<RunnerGround>();
		if (null == rgScript)
		{
			Util.LogWarning("GSRun: OnRunSentaiSelected: sender of notify has no runnerground");
			return;
		}

		// Each pointer receives the same notification, and only the one whose name matches shows
		// its sprite; every other pointer hides its sprite.
		if (string.Compare(runnerName, rgScript.GetCharName()) == 0)
		{
			GetSprite();
			sprite.enabled = true;
			return;
		}

		GetSprite();
		sprite.enabled = false;
	}
	
	#endregion
}
}
