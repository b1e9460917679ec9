using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace LORVINEX
{

    /*
     * Description: Each Projectile reprsents a single hit - Hooked up with 
     *              ProjectileTween, targets sets, Animations.
     */
    public class RobotAttackProjectile : RobotAttackBehaviour
    {
        // More than one class can derive from this projectile class

        //--Member Variables--//

        protected int maxCount = 2;

        /// <summary>
        /// Each launched projectile lands in exactly one of these two lists, so their combined
        /// count is how many have been launched for the current set.
        /// </summary>
        protected List<GameObject> hitProjectiles = new List<GameObject>();
        protected List<GameObject> missProjectiles = new List<GameObject>();


        /*
         * Description: Holds the arguments in which to spawn the projectile uppon firing        
         */
        public class ProjectileData
        {
            public bool isHit;
            public Transform source;
            public Transform destination;
            public float multiplier = 1.0f;
        }
        /// <summary>
        /// Filled by CreateProjectileSet or OnTargetsDone and emptied in GetTargets or InstantFire,
        /// where a new set starts.
        /// </summary>
        protected List<ProjectileData> spawnProjectiles = new List<ProjectileData>();
        /// <summary>
        /// Counts projectiles that finished their tween. IsWaiting holds the attack until this
        /// reaches the set's count.
        /// </summary>
        private int projectileCount = 0;
        /// <summary>
        /// Guards OnTargetsDone so a repeated TimingCircleSetDone notification cannot queue a
        /// second set of projectiles.
        /// </summary>
        private bool targetsDone = false;


        //--Methods--//

        public RobotAttackProjectile()
        {
            
        }

        /// <summary>
        /// Listeners are added here and removed in OnDisable. Both must use the same handler
        /// methods or the removal does nothing.
        /// </summary>
        public virtual void OnEnable()
        {
            NotifyMgr n = GetNotifyMgr();

            if (n != null)
            {
                n.AddListener(NotifyType.RobotRocketHit, OnProjectileHit);
                n.AddListener(NotifyType.TimingCircleSetDone, OnTargetsDone);
                n.AddListener(NotifyType.ProjectileTweenDone, OnProjectileDone);
            }
        }

        public virtual void OnDisable()
        {
            NotifyMgr n = GetNotifyMgr();

            if (n != null)
            {
                n.RemoveListener(NotifyType.RobotRocketHit, OnProjectileHit);
                n.RemoveListener(NotifyType.TimingCircleSetDone, OnTargetsDone);
                n.RemoveListener(NotifyType.ProjectileTweenDone, OnProjectileDone);
            }
        }

        public override void GetInput()
        {
            if (NeedTargets() == true)
            {
                targetsDone = false;

                GetTargets();
            }
        }

        
        /*
         * Description: The child has been activated upon this point.    
         */
        public virtual void InstantFire()
        {
            isAttacking = true;

            // Set before the set is built so a late TimingCircleSetDone notification is ignored
            // instead of adding more projectiles.
            targetsDone = true;

            // A new set, as GetTargets starts one.
            hitProjectiles.Clear();
            missProjectiles.Clear();
            spawnProjectiles.Clear();
            projectileCount = 0;

            CreateProjectileSet();
        }

        //--Child Methods--//

        /*
         * Description: Check if derived Projectile needs targets
         */
        public virtual bool NeedTargets()
        {
            return true;
        }


        /*
         * Description: No damage should be done when the callee of this function is done firing.
         *              Child Class (RobotAttackProjectile) should instead hook into events posted by 
         *              Projectile the parameter it takes is an object which lets the child determine 
         *              how which moves to do, etc.
         *              For now, leave this bool, as a derived class may need the boolean
         */
        public override bool DoDamageOnDone()
        {
            return false;
        }

        public override void NotifyStartAttack()
        {
            Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }


        //--Scripting Used Methods--//

        public virtual void CreateProjectileSet()
        {
            Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

            // Without a target fighter no projectiles are queued, so IsWaiting waits for no
            // projectile.
            if (goTarget == null) return;
            RobotFighter rf = goTarget.GetComponent<RobotFighter>();
            if (rf == null) return;

            for (int ii = 0; ii < maxCount; ++ii)
            {
                string s = "RocketSpawn" + (ii + 1).ToString();
                GameObject spawn = Util.Find(this.gameObject, s);

                // A target is drawn for every spawn slot, including slots whose spawn point is
                // missing.
                GameObject target = rf.GetRandomTarget();

                if (spawn != null && target != null && target.transform != null)
                {
                    ProjectileData pd = new ProjectileData();
                    pd.source = spawn.transform;
                    pd.destination = target.transform;
                    pd.isHit = true;

                    spawnProjectiles.Add(pd);
                }
            }
        }

        public virtual void LaunchProjectiles()
        {
            // Once the set's projectiles are launched, later calls return early so a set is not
            // fired twice.
            if (hitProjectiles.Count + missProjectiles.Count >= spawnProjectiles.Count)
            {
                // Done with launching projectiles
                return;
            }

            foreach (ProjectileData pd in spawnProjectiles)
            {
                // A missing destination is not checked here and would throw when its position is
                // read.
                if (pd.source == null) continue;

                TriggerSound();

                // CreateProjectile returns null when there is no prefab. That null is still added
                // to a list and counted as launched.
                GameObject go = CreateProjectile(pd.source.position, pd.destination.position);

                if (pd.isHit == true)
                {
                    hitProjectiles.Add(go);

                    // Notify that a rocket will hit
                    GetNotifyMgr().PostNotify(NotifyType.RobotRocketHit, this);
                }
                else
                {
                    missProjectiles.Add(go);
                }
            }
        }

        /*
         * Description: Waits while the base attack is waiting or not all projectiles are done
         */
        public override bool IsWaiting()
        {
            // Also true while fewer projectiles than the set holds have finished. If any fail to
            // spawn or report done, the attack keeps waiting.
            return base.IsWaiting() || projectileCount < spawnProjectiles.Count;
        }


        /// <summary>
        /// Resets the projectile sets and asks the target for hit points
        /// </summary>
        void GetTargets()
        {
            Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

            // Event to set off opponents projectile timing circles
            Hashtable hash = new Hashtable();
            hash.Add("gameobject", goTarget);
            hash.Add("targetcount", maxCount);


            // Clearing before posting RobotFighterShowTargets means the reply in OnTargetsDone
            // fills an empty set.
            hitProjectiles.Clear();
            missProjectiles.Clear();
            spawnProjectiles.Clear();

            targetsDone = false;
            projectileCount = 0;

            // Only the player is paused while picking targets. OnTargetsDone unpauses.
            if (isPlayer == true)
                PauseGame();

            // Ask the target for possible hit points
            GetNotifyMgr().PostNotify(NotifyType.RobotFighterShowTargets, this, hash);
        }


        //--Asset Creators--//
        
        protected virtual GameObject GetProjectilePrefab()
        {
            // Child should overload if it the projectile needs a different prefab
            return Util.Find(this.gameObject, "RocketSource");
        }

        /// <summary>
        /// Creates the projectile.
        /// </summary>
        /// <returns>The projectile.</returns>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        public GameObject CreateProjectile(Vector3 from, Vector3 to)
        {
            GameObject rocket = GetProjectilePrefab();
            if (rocket == null)
                return null;

            // Clone a new rocket instance
            GameObject go = (GameObject)GameObject.Instantiate(rocket);
            go.SetActive(true);
            
            // Both ends are moved to the same depth, so the rocket travels in one plane and its z
            // does not change during the tween.
            from.z = -3.0f;
            go.transform.position = from;

            // Set the tween's target so that the projectile moves towards it
            ProjectileTween pt = go.GetComponent<ProjectileTween>();
            if (pt != null)
            {
                to.z = -3.0f;
                pt.target = to;
            }
            
            return go;
        }

        /// <summary>
        /// Creates the explosion.
        /// </summary>
        /// <param name="pos">Position. World Position</param>
        public void CreateExplosion(Vector3 pos)
        {
            GameObject exp = Util.Find(this.gameObject, "Explosion");
            if (exp != null)
            {
                GameObject go = (GameObject)GameObject.Instantiate(exp);
                go.SetActive(true);
                
                pos.z = -3.0f;
                go.transform.position = pos;
            }
        }


        //--Virtual Event Handlers--//

        /// <summary>
        /// Called when projectiles are launched and hit target
        /// </summary>
        /// <param name="n">notify</param>
        public virtual void OnProjectileHit(Notify n)
        {
        }

        public void OnTargetsDone(Notify n)
        {
            // Only the first TimingCircleSetDone notification after GetTargets is handled.
            if (targetsDone == true) return;

            Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

            // Launch attack
            isAttacking = true;
            targetsDone = true;

            // The game is unpaused before the data is checked, so missing data still ends the
            // pause.
            UnpauseGame();


            if (n == null || n.data == null)
            {
                Util.Log("Warning: notify data is missing");
                return;
            }


            if (n.data.ContainsKey("score_set") == false || n.data.ContainsKey("trans_set") == false)
            {
                Util.Log("Warning: Incomplete parameters to TimingCircleSetDone notification");
                return;
            }

            List<Transform> transSet = (List<Transform>)n.data["trans_set"];
            List<float> scoreSet = (List<float>)n.data["score_set"];

            // Example: scores 1, 0.5 and 0 over 3 targets give a percent of 0.5. An empty score
            // list divides by zero, giving Infinity, and percent becomes NaN. The result is not
            // used further here.
            float perTarget = 1.0f / scoreSet.Count;
            float percent = 0.0f;
            foreach (float t in scoreSet)
            {
                percent += perTarget * t;
            }

            if (transSet.Count < maxCount)
                Debug.LogWarning("Uh oh, why is transSet less than maxCount");

            for (int ii = 0; ii < maxCount; ++ii)
            {
                string s = "RocketSpawn" + (ii + 1).ToString();
                GameObject spawn = Util.Find(this.gameObject, s);


                if (spawn != null && transSet.Count > ii)
                {
                    ProjectileData pd = new ProjectileData();
                    pd.source = spawn.transform;
                    
                    pd.destination = transSet[ii];

                    // A target with no score, or a score of 0, keeps isHit false and becomes a
                    // miss projectile.
                    if (ii < scoreSet.Count && scoreSet[ii] > 0.0f)
                    {
                        pd.isHit = true;
                    }

                    spawnProjectiles.Add(pd);
                }
            }
        }

        /*
         * Description: Because a target set has more than one missile, should count missiles
         *              and when all have fired, then the target set is complete.
         */
        public void OnProjectileDone(Notify n)
        {
            Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

            if (n == null || n.data == null) return;

            if (n.data.ContainsKey("gameobject") == false || n.data.ContainsKey("position") == false) return;

            GameObject go = (GameObject)n.data["gameobject"];

            bool isHit = false;
            foreach (GameObject g in hitProjectiles)
            {
                if (g == go)
                {
                    isHit = true;
                    break;
                }
            }

            bool isMiss = false;
            foreach (GameObject g in missProjectiles)
            {
                if (g == go)
                {
                    isMiss = true;
                    break;
                }
            }

            // Done notifications for projectiles from other attacks or earlier sets are ignored,
            // so they are not counted.
            if (isHit == false && isMiss == false) return;

            // Only hits cause an explosion and damage. Misses only count toward completion.
            if (isHit == true)
            {
                Vector3 pos = (Vector3)n.data["position"];
                CreateExplosion(pos);

                PostFighterHit();

                // Deduct damage from Fighter
                PostDoDamage();
            }

            ++projectileCount;
        }
        
        public int GetHitProjectiles()
        {
            // Counts the hits that were planned in the set, not projectiles that have already
            // landed.
            int hits = spawnProjectiles.FindAll(obj => obj.isHit).Count;

            return hits;
        }
    }
}
