/*
 * Switches visibility between a sky set and a ground set of GameObjects in response to run
 * notifications. While enabled, it listens for RunPlayerChanged and RunPlayerDead, both of which
 * carry a "runnerplane" int read as a RunnerPlane. A change to Sky waits one second before hiding
 * the ground set and showing the sky set. A change to any other plane, or a death on Sky, switches
 * to ground after one frame. A pending switch is stopped before a new one starts, so only the
 * latest request takes effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LORVINEX
{
    public class ToggleVisibilityByPlane : ALTBehaviour
    {
        public GameObject[] visibleSkySet;
        public GameObject[] visibleGroundSet;

        private void OnEnable()
        {
            // Without a notify manager no listeners are added, and the objects keep their current
            // visibility.
            NotifyMgr nm = GetNotifyMgr();
            if (nm == null)
            {
                return;
            }

            nm.AddListener(
                NotifyType.RunPlayerChanged,
                OnPlayerChanged
            );

            nm.AddListener(
                NotifyType.RunPlayerDead,
                OnPlayerDead
            );
        }
        private void OnDisable()
        {
            NotifyMgr nm = GetNotifyMgr();
            if (nm == null)
            {
                return;
            }

            nm.RemoveListener(
                NotifyType.RunPlayerChanged,
                OnPlayerChanged
            );

            nm.RemoveListener(
                NotifyType.RunPlayerDead,
                OnPlayerDead
            );
        }

        private void OnPlayerChanged(Notify n)
        {
            if (n == null || n.data == null)
            {
                return;
            }

            if (!n.data.ContainsKey("runnerplane"))
            {
                return;
            }

            // Stopping both coroutines first means a change back to ground within the one-second
            // sky delay cancels the sky switch.
            StopCoroutines();

            RunnerPlane plane = (RunnerPlane)((int)n.data["runnerplane"]);
            if (plane == RunnerPlane.Sky)
            {
                // Started by name because StopCoroutine with a string only stops coroutines that
                // were started with that same string.
                StartCoroutine("SwitchToSky");
            }
            else
            {
                StartCoroutine("SwitchToGround");
            }
        }

        /// <summary>
        /// A death on the Sky plane forces the ground set visible; a death on any other plane
        /// changes nothing.
        /// </summary>
        private void OnPlayerDead(Notify n)
        {
            if (n == null || n.data == null)
            {
                return;
            }

            if (!n.data.ContainsKey("runnerplane"))
            {
                return;
            }

            RunnerPlane plane = (RunnerPlane)((int)n.data["runnerplane"]);
            if (plane == RunnerPlane.Sky) {
                StopCoroutines();
                StartCoroutine("SwitchToGround");
            }
        }

        /// <summary>
        /// Null entries are skipped, but the array itself must be non-null or the foreach throws.
        /// </summary>
        private void ToggleSet(GameObject[] set, bool enabled) {
            foreach (GameObject go in set)
            {
                if (go == null)
                {
                    continue;
                }

                go.SetActive(enabled);
            }
        }

        private void StopCoroutines()
        {
            StopCoroutine("SwitchToSky");
            StopCoroutine("SwitchToGround");
        }

        private IEnumerator SwitchToSky()
        {
            // WaitForSeconds uses scaled time, so this delay does not finish while Time.timeScale
            // is 0.
            yield return new WaitForSeconds(1.0f);

            ToggleSet(visibleGroundSet, false);
            ToggleSet(visibleSkySet, true);
        }

        private IEnumerator SwitchToGround()
        {
            yield return null;

            // Sky objects are hidden before ground objects are shown, mirroring SwitchToSky's
            // order.
            ToggleSet(visibleSkySet, false);
            ToggleSet(visibleGroundSet, true);
        }
    }

}
