/*
 * Base for the platform bar's states. Enter queues a scene load and resets a timer, and Update
 * advances that timer by frame time. Exit destroys the scene's root object if one was found.
 * PostLoadScene finds that root as the Root-tagged object whose name equals sceneName. Accessors
 * reach the shared managers through GameMgr.
 */
using UnityEngine;

namespace LORVINEX
{
	public class PlatformBarState
	{
		protected string sceneName = string.Empty;
		protected GameObject sceneGameObject = null;
		protected float timeElapsed = 0;

		public GameObject goBase
		{
			get; set;
		}

		public NotifyMgr GetNotifyMgr()
		{
			return GameMgr.Instance.GetNotifyMgr();
		}

		public UIMgr GetUIMgr()
		{
			return GameMgr.Instance.GetUIMgr();
		}

		public GameStateMgr GetGameStateMgr()
		{
			return GameMgr.Instance.GetGameStateMgr();
		}

		public UserDataMgr GetUserDataMgr()
		{
			return GameMgr.GetUDM();
		}

		public virtual void Enter()
		{
			LoadScene();
			timeElapsed = 0.0f;
		}

		public virtual void Update()
		{
			timeElapsed += Time.deltaTime;
		}

		public virtual void Exit()
		{
			// Unity's object truth test skips a root that was never found or is already destroyed.
			if (sceneGameObject)
				Object.Destroy(sceneGameObject);
		}

		public virtual GameObject GetPlayerGO()
		{
			return null;
		}

		public virtual GameObject GetRootGO()
		{
			return null;
		}

		public virtual bool IsPlaying()
		{
			return true;
		}

		public float GetTimeElapsed()
		{
			return timeElapsed;
		}

		public virtual void LoadScene()
		{
			// An empty sceneName means the state has no scene, so no loader is added.
			if (sceneName == string.Empty)
			{
				return;
			}

			// set the load scenes here.
			GameObject gameMgrGO = GameMgr.Instance.gameObject;
			if (gameMgrGO != null)
			{
				// Each call adds another SceneLoader component to the GameMgr object, set up with
				// this single scene.
				var sceneLoader = gameMgrGO.AddComponent<SceneLoader>();

				sceneLoader.scenes = new string[1];
				sceneLoader.scenes[0] = sceneName;
			}

			Util.Log("LoadScene " + sceneName);
		}

		protected virtual void PostLoadScene()
		{
			GameObject[] roots = GameObject.FindGameObjectsWithTag("Root");
			foreach (GameObject item in roots)
			{
				if (item == null)
				{
					continue;
				}

				if (item.name != sceneName)
				{
					continue;
				}

				// The first matching root wins; later duplicates are ignored.
				sceneGameObject = item;
				break;
			}
		}
	}
}
