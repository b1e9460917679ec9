using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace LORVINEX
{
    public class RobotAttackSword : RobotAttackBehaviour
    {
        public enum SwordType
        {
            Null,
            Left,
            Right,
            Up,
            Down,
            V
        }

        Animator animator;

        bool isTutorial = false;

        /*
         * Description: RobotAttackBehaviour derivitve. Generates a random set of swipe directions
         *              that the player has to follow to slash the target.
         */
        public RobotAttackSword()
            : base()
        {
        }


        /// <summary>
        /// Left empty on purpose. The listener for swipe results is added in GetInput and removed
        /// in OnUIRobotSwipeDone instead.
        /// </summary>
        public override void OnEnable()
        {
            // Don't call RobotAttackBehaviour's OnEnable
        }

        public override void OnDisable()
        {
        }

        public override void Start()
        {
            base.Start();

            animator = gameObject.GetComponent<Animator>();

            // -1 means no slash has started. SlashDone relies on this value.
            dirIndex = -1;

            GameStateMgr gsm = GetGameStateMgr();
            if (gsm == null) return;

            GSRobot state = (GSRobot)gsm.GetCurrentState();
            if (state == null) return;

            isTutorial = state.IsTutorial();
        }

        public override bool DoDamageOnDone()
        {
            // The damage will be handled after the all swipes are fired
            return false;
        }

        public int GetDirectionCount()
        {
            return directions.Count;
        }

        public bool AllSlashesDone()
        {
            // True once dirIndex has passed the last direction.
            return dirIndex >= directions.Count;
        }

        public bool SlashDone()
        {
            return dirIndex < 0;
        }

        List<string> directions = new List<string>();
        int dirIndex = -1;

        public override void GetInput()
        {
            if (isPlayer == true)
            {
                directions.Clear();
                directions.Add("Left");
                directions.Add("Right");
                directions.Add("Up");
                directions.Add("Down");
                directions.Shuffle();

                // Defaults to 4 swipes. The trim below keeps count - 1 random directions and then
                // adds the final "V". Example: count 3 gives two shuffled directions plus "V".
                // Counts above 5 still give at most 5.
                int count = 4;
                if (infoAttack != null && infoAttack.count > 0)
                    count = infoAttack.count;
                
                while (directions.Count > count - 1)
                {
                    directions.RemoveAt(directions.Count - 1);
                }

                directions.Add("V");

                Hashtable hash = new Hashtable();
                hash.Add("list", directions.ToArray());

                // Show UI
                GetNotifyMgr().AddListener(NotifyType.UIRobotSwipeDone, OnUIRobotSwipeDone);
                GetUIMgr().ShowUI("UIRobotSwipe", hash);
                GetNotifyMgr().PostNotify(NotifyType.UIRobotSwipeShow, this);

                PauseGame();
            }
        }



        public override void NotifyStartAttack()
        {
            // Sword doesn't have a listener
        }


        /// <summary>
        /// Plays the animation of the first swipe direction and schedules the hit on the target
        /// </summary>
        public void PlayFirstSlash()
        {
            Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);
            Debug.Log("animator null? " + (animator != null).ToString());
            Debug.Log("direction count? " + directions.Count.ToString());


            if (animator != null && directions.Count > 0)
            {
                dirIndex = 0;

                Util.Log("SetAnimation Sword" + directions[dirIndex]);
                Util.SetAnimation(gameObject, "Sword" + directions[dirIndex]);

                Debug.Log("Sword" + directions[dirIndex]);

                TriggerSound();

                Invoke("HitTarget", 0.5f);
            }
        }

        /// <summary>
        /// If someone slashes over the screen, trigger the animation to move on the next directed action
        /// </summary>
        public void PlayNextSlash()
        {
            // Moves on only when the current slash is in its Wait state and not transitioning, so
            // swipes that arrive during a slash are dropped.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName(GetAnimationName() + "Wait") == true && animator.IsInTransition(0) == false)
            {
                // NOTE: Only increment after current has completed and not transitioned to the next (since we are not using Animation Events)
                dirIndex++;

                if (dirIndex < directions.Count)
                {
                    TriggerSound();

                    Util.SetAnimation(gameObject, "Sword" + directions[dirIndex]);

                    Debug.Log("Sword" + directions[dirIndex]);
                    
                    // Each slash posts its hit 0.5 seconds after its animation starts.
                    Invoke("HitTarget", 0.5f);
                }
            }
        }

        

        public void HitTarget()
        {
            PostFighterHit();

            // Deduct damage from Opponent
            PostDoDamage();
        }


        private SwordType NameToSwordType(string name)
        {
            if (String.Compare(name, "Left", true) == 0)
                return SwordType.Left;
            else if (String.Compare(name, "Right", true) == 0)
                return SwordType.Right;
            else if (String.Compare(name, "Up", true) == 0)
                return SwordType.Up;
            else if (String.Compare(name, "Down", true) == 0)
                return SwordType.Down;
            else if (String.Compare(name, "V", true) == 0)
                return SwordType.V;

            return SwordType.Null;
        }


        /// <summary>
        /// Handles the onUIRobotSwipeDone event.
        /// </summary>
        /// <param name="n">notify.  If the full swipe move was checked, sets back to full and resets as necessary</param>
        public void OnUIRobotSwipeDone(Notify n)
        {
            Util.Log(this.GetType().Name + "::" + System.Reflection.MethodBase.GetCurrentMethod().Name);

            isAttacking = true;

            UnpauseGame();

            GetNotifyMgr().RemoveListener(NotifyType.UIRobotSwipeDone, OnUIRobotSwipeDone);

            if (n == null || n.data == null) return;

            if (n.data.ContainsKey("success") == false) return;

            // total is there for legacy analytics, as earlier there was no count, and it was either full sword move, or not
            if (n.data.ContainsKey("total") == false) return;

            int success = (int)n.data["success"];

            /* For analytics start building the analytics event as base (even if it's invalid data, record it) */

            string target = string.Empty;

            RobotFighter rf = gameObject.GetComponent<RobotFighter>();
            if (rf != null)
            {
                if (!isTutorial)
                {
                    // Reads goTarget from the RobotFighter component.
                    target = rf.goTarget.name;
                }
                else
                {
                    target = "tutorial";
                }
            }

            Analytics.EventDataBegin();
            Analytics.EventSetName("robot." + target +  "." + infoAttack.name);

            Analytics.EventDataEnd();
            // end analytics event

            // Sanitize count/swipes
            // - If succes > 0, then remove last swipes (these will not be done)
            // - If failed, just remove everything (as this is a failed sword attempt) 

            List<string> newDirSet = new List<string>();

            // success is the number of swipes done. Swipes at index success and above are removed,
            // and slash analytics are logged for the rest. Example: 5 directions and success 3
            // leave 3 directions and log slash1 to slash3.
            if (success > 0)
            {
                for (int ii = directions.Count - 1; ii >= 0; --ii)
                {
                    if (success > ii) break;

                    // Keep the removed swipe
                    newDirSet.Add(directions[ii]);

                    directions.RemoveAt(ii);
                }

                // Record analytics for slashes
                for (int ii = 1; ii <= directions.Count; ++ii)
                {
                    Analytics.EventDataBegin();
                    Analytics.EventSetName("robot." + target +  "." + infoAttack.name + ".slash" + ii.ToString());
                    Analytics.EventDataEnd();
                }

                if (newDirSet.Count == 0)
                {
                    return;
                }

            }
            else
            {
                // Counts failed sword attempts in user data, creating the key at 1 on the first
                // failure.
                if (!GameMgr.GetUDM().HasKey("RobotSwordFail"))
                    GameMgr.GetUDM().SetInt("RobotSwordFail", 1);
                else
                    UserDataMgr.AddToPrefsInt("RobotSwordFail", 1);

                directions.Clear();

                // Abort attack
                OnDone();

                return;
            }
        }
    }
}
