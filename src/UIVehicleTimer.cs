/*
 * Shows and runs a countdown bar for the sky stage of a run. The bar sits off screen until a
 * RunPlayerChanged notification switches to the Sky plane. That switch loads the time limit from
 * the RunnerSky in the notification, refills the countdown and moves the bar back; switching to
 * Ground hides it again. In vehicle mode, and when not paused, Update drains the time by frame
 * time, saves it to user data and sets the slider, while damage notifications subtract from the
 * same time. Whichever path first takes the time to zero or below posts VehicleEndReached, once
 * per reset.
 */
using System.Collections;
using UnityEngine;

namespace LORVINEX
{
    public class UIVehicleTimer : ALTBehaviour {


        /// <summary>
        /// Seconds left in vehicle mode; damage can push it below zero.
        /// </summary>
        float currentTime;
        /// <summary>
        /// Defaults to 10 seconds and is replaced by the RunnerSky limit on each switch to Sky.
        /// </summary>
        float vehicleTimeLimit = 10.0f;

        UISlider timerBar;
        UserDataMgr udm;
        NotifyMgr nm;

        /// <summary>
        /// The bar is hidden by moving it rather than deactivating it, so its listeners and Update
        /// keep running.
        /// </summary>
        readonly Vector3 OFF_SCREEN = new Vector3(-1080f, -1920f, 0f);

        /// <summary>
        /// Captured in Awake before the bar is moved off screen, and restored on each switch to
        /// Sky.
        /// </summary>
        Vector3 origPosition;

        bool isPaused;
        /// <summary>
        /// Set once VehicleEndReached has been posted; ResetValues clears it.
        /// </summary>
        bool hasNotifiedDone;
        bool isInVehicleMode;

        /// <summary>
        /// Found on enable and used only to record which enemy ended the vehicle time.
        /// </summary>
        RunnerSky runnerController;

        // Use this for initialization
        private void Awake() {
            // If either manager is missing, Awake returns before capturing the position, so the
            // bar is neither found nor moved.
            udm = GetUserDataMgr();
            nm = GetNotifyMgr();

            if (udm == null || nm == null)
                return;

            timerBar = GetComponent<UISlider>();
            if (timerBar == null)
                Util.LogWarning("timerBar for vehicle timer not found");

            origPosition = transform.position;
            transform.position = OFF_SCREEN;
        }

        /// <summary>
        /// Resetting here means each enable starts out of vehicle mode with a full timer.
        /// </summary>
        void OnEnable() {
            AddListeners();
            ResetValues();

            Util.Log("uivehicletimer onenable");

            GameStateMgr gsm = GameMgr.Instance.GetGameStateMgr();
            if(gsm == null)
                return;

            // Stays null unless the current state is a run whose runner is a RunnerSky.
            GSRun gsRun = gsm.GetCurrentState() as GSRun;
            if(gsRun != null) {
                runnerController = gsRun.GetCurrentRunner() as RunnerSky;
            }
        }

        void OnDisable() {
            RemoveListeners();
            transform.position = OFF_SCREEN;

            Util.Log("uivehicletimer ondisable");
        }

        // Update is called once per frame
        void Update() {
            // Both the pause flag and the vehicle-mode flag must allow ticking; notifications set
            // each of them.
            if(isPaused)
                return;

            if(!isInVehicleMode)
                return;

            currentTime -= Time.deltaTime;

            if (!SaveCurrentTimeToUDM()) Util.LogWarning("UIVehicleTimer: save current time failure");
            if (vehicleTimeLimit <= 0.0f) return;
            // Example: a 10-second limit with 2.5 seconds left gives 0.25; negative time clamps to
            // 0.
            if (timerBar && vehicleTimeLimit != 0.0f)
                timerBar.value = Mathf.Clamp(currentTime / vehicleTimeLimit, 0.0f, 1.0f);
            else Util.LogWarning("UIVehicleTimer: Update: timerBar not found or vehicleTimeLimit == 0");

            // The flag keeps a timer already below zero from posting again on later frames.
            if(currentTime <= 0.0f && !hasNotifiedDone) {
                if(nm == null) {
                    nm = GetNotifyMgr();
                    if(nm == null)
                        return;
                }
                Util.Log("vehicle time's up!");
                nm.PostNotify(NotifyType.VehicleEndReached, this);
                hasNotifiedDone = true;
            }
        }

        public float GetCurrentVehicleDuration() {
            return currentTime;
        }

        bool SaveCurrentTimeToUDM() {
            if(udm == null) {
                udm = GetUserDataMgr();
                if(udm == null) {
                    return false;
                }
            }

            udm.SetFloat("RunVehicleCurrDuration", currentTime);

            return true;
        }

        /// <summary>
        /// Stores the limit under RunVehicleMaxDuration, refills the time and leaves vehicle mode;
        /// callers that enter vehicle mode must set the flag after calling this.
        /// </summary>
        void ResetValues() {
            if (vehicleTimeLimit <= 0.0f)
            {
                Util.LogWarning("vehicleTimeLimit value is invalid, using 10.0f");
                vehicleTimeLimit = udm.GetFloat("RunVehicleMaxDuration", 10.0f);
            }

            if (udm == null) {
                udm = GetUserDataMgr();
                if(udm == null) {
                    return;
                }
            }
            udm.SetFloat("RunVehicleMaxDuration", vehicleTimeLimit);

            currentTime = vehicleTimeLimit;
            isPaused = false;
            hasNotifiedDone = false;
            isInVehicleMode = false;
        }

        void AddListeners() {
            if(nm == null) {
                nm = GetNotifyMgr();
                if(nm == null)
                    return;
            }

            nm.AddListener(NotifyType.PauseGame, OnPause);
            nm.AddListener(NotifyType.UnpauseGame, OnUnpause);
            nm.AddListener(NotifyType.RunPlayerChanged, OnRunPlayerChanged);
            nm.AddListener(NotifyType.VehicleEnemyKillPlayer, OnVehicleDead);
            nm.AddListener(NotifyType.RunHazardKillPlayer, OnHazardKillPlayer);
        }

        void RemoveListeners() {
            if(nm == null) {
                nm = GetNotifyMgr();
                if(nm == null)
                    return;
            }

            nm.RemoveListener(NotifyType.PauseGame, OnPause);
            nm.RemoveListener(NotifyType.UnpauseGame, OnUnpause);
            nm.RemoveListener(NotifyType.RunPlayerChanged, OnRunPlayerChanged);
            nm.RemoveListener(NotifyType.VehicleEnemyKillPlayer, OnVehicleDead);
            nm.RemoveListener(NotifyType.RunHazardKillPlayer, OnHazardKillPlayer);
        }


        /** @brief Sets the vehicle time limit from the RunnerSky controller
         * passed in the notify data
         */
        void GetTimeLimitFromRunnerSky(Hashtable data) {
            // The controller value must be a RunnerSky, because any other type throws on the cast.
            if(!data.ContainsKey("controller"))
                return;

            RunnerSky rs = (RunnerSky)data["controller"];
            if(rs == null)
                return;
            vehicleTimeLimit = rs.timeLimit;
            Util.Log("Vehicle time limit set");
        }

        /// <summary>
        /// hpleft is the fraction of time left, for example 3 of 10 seconds gives 0.3.
        /// </summary>
        void AddAnalyticsPayload(Hashtable data, Hashtable n) {
            data["hpleft"] = (currentTime / vehicleTimeLimit);

            if(n != null) {
                if(n.ContainsKey("name"))
                    data["enemyname"] = n["name"] as string;
            }
        }

        void OnPause(Notify n) {
            isPaused = true;
        }

     
        /// <summary>
        /// The vehicledamage value must be a boxed float to unbox. Example: 4 seconds left and 5
        /// damage leaves -1, which records the enemy name and posts the end at once.
        /// </summary>
        void OnVehicleDead(Notify n) {
            float damage = 0.0f;
            if(n == null || n.data == null)
                return;

            if(n.data.ContainsKey("vehicledamage"))
                damage = (float)n.data["vehicledamage"];

            currentTime -= damage;

            Hashtable payload = new Hashtable();
            AddAnalyticsPayload(payload, n.data);
            nm.PostNotify(NotifyType.VehicleDamage, this, payload);

            // Setting hasNotifiedDone stops Update and later hits from posting VehicleEndReached
            // again.
            if(currentTime <= 0.0f && !hasNotifiedDone) {
                if(runnerController != null && n.data.ContainsKey("name")) {
                    runnerController.TrackRunDeath(n.data["name"] as string);
                }

                nm.PostNotify(NotifyType.VehicleEndReached, this);
                hasNotifiedDone = true;
            }
        }

        /// <summary>
        /// Same as OnVehicleDead, for hazard hits.
        /// </summary>
        void OnHazardKillPlayer(Notify n) {
            float damage = 0.0f;
            if(n == null || n.data == null)
                return;

            if(n.data.ContainsKey("vehicledamage"))
                damage = (float)n.data["vehicledamage"];

            currentTime -= damage;

            Hashtable payload = new Hashtable();
            AddAnalyticsPayload(payload, n.data);
            nm.PostNotify(NotifyType.VehicleDamage, this, payload);

            if(currentTime <= 0.0f && !hasNotifiedDone) {
                if(runnerController != null && n.data.ContainsKey("name")) {
                    runnerController.TrackRunDeath(n.data["name"] as string);
                }

                nm.PostNotify(NotifyType.VehicleEndReached, this);
                hasNotifiedDone = true;
            }
        }

        void OnUnpause(Notify n) {
            isPaused = false;
        }

        void OnRunPlayerChanged(Notify n) {
            if(n.data == null)
                return;
            if(!n.data.ContainsKey("runnerplane"))
                return;
            // The value must be a boxed int. Planes other than Ground and Sky are ignored.
            RunnerPlane rp = (RunnerPlane)((int)(n.data["runnerplane"]));
            // Leaving the sky hides the bar and stops the countdown.
            if(rp == RunnerPlane.Ground) {
                transform.position = OFF_SCREEN;
                isInVehicleMode = false;
                ResetValues();
            }
            else if(rp == RunnerPlane.Sky) {
                GetTimeLimitFromRunnerSky(n.data);
                ResetValues();
                transform.position = origPosition;
                isInVehicleMode = true;
            }

        }
    }
}
