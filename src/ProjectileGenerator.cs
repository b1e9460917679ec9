using UnityEngine;
using System.Collections.Generic;

namespace LORVINEX
{
    /// <summary>
    /// Projectile generator.
    /// </summary>
    public class ProjectileGenerator : ALTBehaviour
    {
        #region Public Members ================================================================================
        /// <summary>
        /// The source prefab for projectiles.
        /// </summary>
        public GameObject source;
        /// <summary>
        /// The clip to play when we shoot.
        /// </summary>
        public InfoClip clipFire;
        #endregion ============================================================================================

        #region Public Properties =============================================================================
        /// <summary>
        /// The number of projectiles created for the pool.
        /// </summary>
        public int initCount = 50;
        /// <summary>
        /// The interval time in seconds
        /// </summary>
        public float interval = 0.5f;
        /// <summary>
        /// Do we fire automatically or by a call to Fire()?
        /// </summary>
        public bool manualFire;
        #endregion ============================================================================================
		
        #region Private and Protected Members =================================================================
        /// <summary>
        /// Generation counter.
        /// </summary>
        private Counter counter = new Counter(1.0f);
        /// <summary>
        /// The set of projectiles we create.
        /// </summary>
        private List<GameObject> projSet = new List<GameObject>();
        /// <summary>
        /// The target gameobject parent for our children projectiles.
        /// </summary>
        private GameObject goParent;
        /// <summary>
        /// The target parent where we create projectiles.
        /// </summary>
        private Transform targetParent;
        /// <summary>
        /// How many generators use each pool parent; the last of them to go destroys it.
        /// </summary>
        private static Dictionary<GameObject, int> poolUsers = new Dictionary<GameObject, int>();
        #endregion ============================================================================================
        
        // Use this for initialization
        private void Start ()
        {
            // create the container for the projectiles
            projSet.Clear();
            // Miss marks a freshly made parent, the only case where the pool is instantiated.
            bool miss = false;
            string projParentName = name + "_proj_parent";
            // The parent is looked up by name, so a generator with the same name reuses an
            // existing pool instead of building a new one.
            goParent = GameObject.Find(projParentName);
            if (goParent == null)
            {
                goParent = new GameObject(name + "_proj_parent");
                miss = true;
            }
            int users;
            poolUsers.TryGetValue(goParent, out users);
            poolUsers[goParent] = users + 1;
            targetParent = goParent.transform;
            if (targetParent == null)
            {
                Debug.Log("ProjectileGenerator does not have a targetParent: " + gameObject.name);
                return;
            }
            
            if (source != null)
            {
                if (miss)
                {
                    // create the entire cache
                    for (int i = 0; i < initCount; i++)
                    {
                        GameObject go = Instantiate(source) as GameObject;
                        go.SetActive(false);
                        go.transform.parent = targetParent;
                        go.transform.position = transform.position;
                        projSet.Add(go);
                    }
                }
                else
                {
                    // fill set with those already attached.
                    foreach(Transform child in targetParent)
                    {
                        projSet.Add(child.gameObject);
                    }
                }
            }

            // The fire interval is applied here since the counter was built with a 1 second limit.
            counter.SetLimit(interval);
        }

        /// <summary>
        /// Init the pool.
        /// </summary>
        private void Init()
        {
        }

        // Update is called once per frame
        private void Update ()
        {
            if (manualFire)
                return;

            // Scaled time is used, so automatic fire stops while the timescale is zero.
            counter.Update(Time.deltaTime);
            if (counter.IsReady())
            {
                counter.Reset();
                CreateProjectile(transform.position);
            }
        }

        /// <summary>
        /// Raises the destroy event.
        /// </summary>
        private void OnDestroy()
        {
            if (goParent != null && --poolUsers[goParent] == 0)
            {
                // The pool parent is not a child of this object, so the last generator using it
                // destroys it here to avoid leaving orphaned projectiles.
                poolUsers.Remove(goParent);
                Destroy(goParent);
            }
        }

        /// <summary>
        /// Called by Unity.
        /// </summary>
        private void OnEnable()
        {
        }

        /// <summary>
        /// Called by Unity.
        /// </summary>
        private void OnDisable()
        {
            
        }

        /// <summary>
        /// Call this to force us to fire.
        /// </summary>
        public void Fire()
        {
            CreateProjectile(transform.position);
        }

        /// <summary>
        /// Creates a new projectile.
        /// </summary>
        private void CreateProjectile(Vector3 pos)
        {
            if (source == null)
                return;

            // The first inactive shot is reused; if all are active, nothing fires and no sound
            // plays.
            foreach (GameObject go in projSet)
            {
                if (go.activeSelf)
                    continue;

                // found one we can use, so prep it.
                go.SetActive(true);
                go.transform.position = pos;
                if (clipFire != null)
                    GetAudioMgr().PlaySFX(clipFire.clip, clipFire.volume);
                return;
            }
        }
    }
}
