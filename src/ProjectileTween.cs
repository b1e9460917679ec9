using UnityEngine;
using System.Collections;
using System.Reflection;

namespace LORVINEX
{
	/// <summary>
	/// Use to move a projectile to a target then destroy it.
	/// </summary>
	public class ProjectileTween : ALTBehaviour
	{
        #region Public Members ================================================================================
        [HideInInspector]
        public Vector3 target;
        public float speed = 10.0f;
        public bool destroyOnEnd = true;
        #endregion ============================================================================================

		// Use this for initialization
		private void Start ()
		{
			// iTween takes its options as a string-keyed table; "oncomplete" names the method
			// iTween calls by message when the move ends.
			Hashtable table = new Hashtable();
			table.Add("position", target);
			table.Add("speed", speed);
			table.Add("easetype", "linear");
			table.Add("oncomplete", "OnComplete");

            // rotate the gameobject toward the target.
            Vector2 relative = (Vector2)target - (Vector2)transform.position;
            // Vector2.Angle gives an unsigned 0 to 180 degree angle, so the sign is chosen from
            // whether the target lies below.
            float angle = Vector2.Angle(relative, Vector2.right);
            Util.Log("angle = " + angle);
            if (target.y < transform.position.y)
                transform.Rotate(new Vector3(0, 0, -angle));
            else
                transform.Rotate(new Vector3(0, 0, angle));

			iTween.MoveTo(gameObject, table);
		}

        /// <summary>
        /// When movement is complete.
        /// </summary>
		private void OnComplete()
		{
			Util.Log(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name);

			if (destroyOnEnd)
			{
				gameObject.SetActive(true); // to ensure we can be destroyed if we start inactive.
				Destroy(gameObject, 0.1f);
			}

			Hashtable data = new Hashtable();
			data.Add("gameobject", gameObject);
			// The position is read before the delayed destroy runs, so listeners get the final
			// spot.
			data.Add("position", gameObject.transform.position); // for calculating relative distance scale
			GetNotifyMgr().PostNotify(NotifyType.ProjectileTweenDone, this, data);
		}
	}
}
