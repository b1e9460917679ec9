using UnityEngine;
using System.Collections;

namespace LORVINEX
{
	/// <summary>
	/// Moves its object along the grenadePath children with iTween and reports the end position
	/// when done.
	/// </summary>
	public class GrenadeTween : ALTBehaviour
	{
		public GameObject grenadePath;
		
		[HideInInspector]
		public Transform target;

		Transform[] points;
		
		float currentPercentage;
		public float speed = 0.2f;
		public bool destroyOnEnd = true;
		
		void Start ()
		{
			if( grenadePath == null )
			{
				return;
			}
			
			// GetComponentsInChildren also returns grenadePath's own transform, so the path starts
			// at the parent.
			points = grenadePath.GetComponentsInChildren<Transform>();
		}
		
		// Update is called once per frame
		void Update ()
		{
			// OnComplete runs every frame once the end is reached, until the object is destroyed
			// 0.1 s later.
			if( currentPercentage >= 1.0f ) 
			{
				OnComplete();
			}
			iTween.PutOnPath( gameObject, points, currentPercentage );
			currentPercentage += speed * Time.deltaTime;
		}
		
		void OnComplete()
		{
			Util.Log( GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name );
			if(destroyOnEnd)
			{
				gameObject.SetActive(true);
				Destroy( gameObject, 0.1f );
			}

			Hashtable param = new Hashtable();
			param.Add ("gameobject", gameObject);			
			param.Add ("position", gameObject.transform.position);
			GetNotifyMgr().PostNotify(NotifyType.GrenadeTweenDone, this, param);
		}
	}
}
