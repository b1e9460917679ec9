using UnityEngine;

namespace LORVINEX
{
    /// <summary>
    /// One attack as done by a single robot.
    /// </summary>
    public class RobotAttack
    {
        #region Public Members ================================================================================
        /// <summary>
        /// The name of this type attack, useful for icon look up, sound effects.
        /// </summary>
        public string name;
        #endregion ============================================================================================

        #region Private and Protected Members =================================================================
        /// <summary>
        /// Damage, heal and tell delay of this attack.
        /// </summary>
        protected int damage = 0;
        protected int heal = 0;
        protected float tellDelay = 0;
        protected GameObject goFighter;
        protected GameObject goTarget;
        /// <summary>
        /// Affects UI.
        /// </summary>
        protected bool isPlayer = false;
        protected bool isActive = false;
        /// <summary>
        /// The starting position, which is the fighter.
        /// </summary>
        protected Vector3 startPos;
        /// <summary>
        /// The targeting position, which is the target.
        /// </summary>
        protected Vector3 targetPos;
        /// <summary>
        /// How far the fighter moves forward toward the target.
        /// </summary>
        protected Vector3 attackMoveDelta;

        /// <summary>
        /// Use clip rather than Info clip for preload support.
        /// </summary>
        protected InfoClip clipOverride;

        /// <summary>
        /// Info.
        /// </summary>
        protected InfoRobotAttack infoAttack;
        protected InfoRobotMultiplier infoMult;

        /// <summary>
        /// Behaviour of an attack of this type.
        /// </summary>
        protected RobotAttackBehaviour behaviour;
        #endregion ============================================================================================

        /// <summary>
        /// Cooldown counter.
        /// </summary>
        public Counter cooldown = new Counter();

        /// <summary>
        /// Default ctor.
        /// </summary>
        public RobotAttack()
        {
            name = "GenericAttack";
            // Default attack has no limit set on its cooldown, and infoAttack stays null.
            cooldown = new Counter();
            isPlayer = false;
            isActive = false;
        }

        /// <summary>
        /// Ctor with params.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="mult"></param>
        public RobotAttack(InfoRobotAttack info, InfoRobotMultiplier mult)
        {
            infoAttack = info;
            if (mult == null)
                infoMult = new InfoRobotMultiplier();
            else
                infoMult = mult;

            // parse
            name = infoAttack.name;
            cooldown.SetLimit(infoAttack.baseCooldown * infoMult.multCooldown);
            // Results truncate toward zero, e.g. 7 damage times 1.5 gives 10.
            damage = (int)(infoAttack.baseDamage * infoMult.multDamage);
            heal = (int)(infoAttack.baseHeal * infoMult.multHeal);
            // A negative multiplier tellDelay means the attack's own delay is used.
            tellDelay = (infoMult.tellDelay < 0) ? infoAttack.tellDelay : infoMult.tellDelay;
        }

        /// <summary>
        /// Init this attack type.
        /// </summary>
        public void Init()
        {
            // start the cooldown counter
            cooldown.Reset();

            // calculate a positional change
            attackMoveDelta = GetMoveDelta();
        }

        /// <summary>
        /// Setup this system.
        /// </summary>
        /// <param name="_isPlayer"></param>
        /// <param name="_goFighter"></param>
        /// <param name="_goTarget"></param>
        /// <param name="_clipOverride"></param>
        public void Setup(bool _isPlayer, GameObject _goFighter, GameObject _goTarget, InfoClip _clipOverride)
        {
            goFighter = _goFighter;
            goTarget = _goTarget;
            isPlayer = _isPlayer;
            clipOverride = _clipOverride;

            // deal with targeting self
            if (infoAttack.targetSelf)
            {
                // Self-targeting reads goFighter without a null check, so Setup needs a fighter
                // here.
                startPos = goFighter.transform.position;
                targetPos = startPos;
            }
            else
            {
                if (goFighter != null)
                    startPos = goFighter.transform.position;
                if (goTarget != null)
                    targetPos = goTarget.transform.position;
            }
            // Setup must run before Init, since the move delta uses the positions and objects set
            // above.
            Init();
        }

        /// <summary>
        /// Returns the icon.
        /// </summary>
        /// <returns></returns>
        public string GetIcon()
        {
            if (infoAttack != null)
                return infoAttack.icon;
            else
                return string.Empty;
        }

        /// <summary>
        /// Based on the positions calculate a delta to move forward.
        /// </summary>
        /// <returns></returns>
        public Vector3 GetMoveDelta()
        {
            Vector3 deltaV = new Vector3();

            bool useContacts = false;
            if (goFighter != null && goTarget != null)
            {
                // Named contact points give a more exact reach than the object origins when both
                // exist.
                GameObject ga = Util.Find(goFighter, "AttackContact");
                GameObject gd = Util.Find(goTarget, "DefendContact");
                if (ga != null && gd != null)
                {
                    deltaV = gd.transform.position - ga.transform.position;
                    useContacts = true;
                }
            }

            if (!useContacts)
                deltaV = targetPos - startPos;

            // The fighter only moves on x; vertical offset is discarded.
            deltaV.y = 0;
            return deltaV;
        }

        /// <summary>
        /// Update this attack counter.
        /// </summary>
        public void Update(float deltaTime)
        {
            // reset counter
            if (!isActive)
                cooldown.Update(deltaTime);
        }

        /// <summary>
        /// Start the attack pre-settings.
        /// </summary>
        public void PreAttack()
        {
            // ignore!
            if (isActive)
                return;
            if (goFighter == null)
                return;
            
            isActive = true;
            // The cooldown is reset at the start of the attack, so IsReady is false until it has
            // run again.
            cooldown.Reset();

            // add the behaviour
            RobotAttackBehaviour behav = AddBehaviour();
            if (behav != null)
            {
                // setup references to ourselves
                behav.goTarget = goTarget;
                behav.targetPos = targetPos;
                behav.startPos = startPos;
                behav.moveDelta = attackMoveDelta;
                behav.isPlayer = isPlayer;
                behav.infoAttack = infoAttack;
                behav.infoMult = infoMult;
                behav.clipOverride = clipOverride;

                // All fields are filled before behaviour is stored, since the component's Start
                // reads them when it next runs.
                behav.damage = damage;
                behav.heal = heal;
                behav.tellDelay = tellDelay;

                // must go after setup, as that is part of Start(), which is called when set active next
                behaviour = behav;

                // listen for the attack finishing
                NotifyMgr notifyMgr = GameMgr.Instance.GetNotifyMgr();
                if (notifyMgr != null)
                    notifyMgr.AddListener(NotifyType.RobotAttackDone, new NotifyMgr.NotifyDelegate(OnAttackDone));
            }
            else
                isActive = false;
        }

        /// <summary>
        /// Activate the behaviour, which should be setup by the parent.
        /// 
        /// Flow of the attack is (note that the durations are modified by prefs and the specific attack machinations): 
        /// 0. Triggering event occurs.
        /// 1. Tell's delay time, play attack start and tip, start icon zoom.
        /// 2. Move forward [hide disabled robot parts on frame #'s] and play attack sound.
        /// 3. MoveBack.
        /// 4. Set back to undamaged sprite and play destroy sound, if necessary.
        /// 5. After tip finishes, end icon zoom. Deactivate self.
        /// </summary>
        public virtual void DoAttack()
        {
            // Does nothing before PreAttack or after the attack has finished.
            if (behaviour != null)
            {
                // tell them to start attacking
                behaviour.NotifyStartAttack();
            }
        }

        /// <summary>
        /// Are we active?
        /// </summary>
        /// <returns></returns>
        public bool IsActive()
        {
            return isActive;
        }

        /// <summary>
        /// Call this to request a close down of the current attack.
        /// </summary>
        public void Interrupt()
        {
            // ignore
            if (!isActive)
                return;

            // nothing to interrupt
            if (behaviour == null)
                return;
            behaviour.Interrupt();
        }

        /// <summary>
        /// Add the appropriate behaviour.
        /// </summary>
        /// <returns></returns>
        private RobotAttackBehaviour AddBehaviour()
        {
            // The component goes on the fighter each attack; unknown types fall back to a punch.
            switch (infoAttack.behaviour)
            {
                case RobotAttackType.Punch:
                    {
                        return goFighter.AddComponent<RobotAttackPunch>();
                    }

                case RobotAttackType.Rocket:
                    {
                        return goFighter.AddComponent<RobotAttackRockets>();
                    }

                case RobotAttackType.Sword:
                    {
                        return goFighter.AddComponent<RobotAttackSword>();
                    }

                case RobotAttackType.Heal:
                    {
                        return goFighter.AddComponent<RobotAttackHeal>();
                    }

                case RobotAttackType.Shield:
                    {
                        return goFighter.AddComponent<RobotAttackShield>();
                    }

                case RobotAttackType.Counter:
                    {
                        return goFighter.AddComponent<RobotAttackCounter>();
                    }

                case RobotAttackType.Bazooka:
                    {
                        return goFighter.AddComponent<RobotAttackBazooka>();
                    }
                    
                case RobotAttackType.Grenade:
                    {
                        return goFighter.AddComponent<RobotAttackGrenade>();
                    }

                default:
                    {
                        return goFighter.AddComponent<RobotAttackPunch>();
                    }
            }
        }

        /// <summary>
        /// When the attack is done, mind our state.
        /// </summary>
        /// <param name="n"></param>
        public void OnAttackDone(Notify n)
        {
            if (n == null)
                return;
            if (n.data == null)
                return;
            if (!n.data.ContainsKey("behaviour"))
                return;

            // look for us
            RobotAttackBehaviour behav = (RobotAttackBehaviour)n.data["behaviour"];
            // Every attack hears every done notice, so only the one whose behaviour matches clears
            // its state.
            if (behav == behaviour)
            {
                behaviour = null;
                isActive = false;

                // remove ourselves as a listener
                if (GameMgr.Instance.GetNotifyMgr() != null)
                    GameMgr.Instance.GetNotifyMgr().RemoveListener(NotifyType.RobotAttackDone, new NotifyMgr.NotifyDelegate(OnAttackDone));
            }
        }

        /// <summary>
        /// Returns the behaviour
        /// </summary>
        /// <returns></returns>
        public RobotAttackBehaviour GetBehaviour()
        {
            return behaviour;
        }

        /// <summary>
        /// If attack cooldown is done is true, else false.
        /// </summary>
        /// <returns></returns>
        public bool IsReady()
        {
            return cooldown.IsReady();
        }
    }
}
