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
			// OnComplete runs once the end is reached: it hides the object (destroyed 0.1 s later)
			// or stops these updates.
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
				gameObject.SetActive(false);
				Destroy( gameObject, 0.1f );
			}
			else
			{
				enabled = false;
			}

			Hashtable param = new Hashtable();
			param.Add ("gameobject", gameObject);			
			param.Add ("position", gameObject.transform.position);
			GetNotifyMgr().PostNotify(NotifyType.GrenadeTweenDone, this, param);
		}
	}
}
