/*
 * Spawns at most one power-up at its own spot about a second after it becomes active. It gathers
 * enabled power-ups that have a prefab and the same mode as this component, makes a
 * frequency-weighted pick, clones the prefab under its parent with a DeleteObject component, and
 * then disables itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace LORVINEX
{
    public class GeneratePowerUp : ALTBehaviour
    {
        public Mode mode = Mode.Run;
        float delay = 1;

        public GeneratePowerUp()
        {
        }

        void Update()
        {
            if (delay > 0) {
                delay -= Time.deltaTime;
                return;
            }

            // Resetting the delay means that when the power-up data is missing, the attempt
            // repeats once a second instead of every frame.
            delay = 1;

            List<InfoPowerUp> powerups = new List<InfoPowerUp>();

            DataPowerUp dp = GameMgr.Instance.GetDataPowerUp();
            if (!dp)
            {
                Debug.LogError("ugh");
                return;
            }

            int totalFrequency = 0;

            foreach (InfoPowerUp ipu in dp.infos) {
                if (ipu.use == false) {
                    continue;
                }

                if (ipu.obj == null) {
                    continue;
                }
                if (ipu.mode != mode) {
                    continue;
                }

                powerups.Add(ipu);
                totalFrequency += ipu.frequency;
            }

            if (powerups.Count > 0) {
                // Weighted pick: with frequencies 3 and 1 the total is 4, so num 0 to 2 picks the
                // first and 3 picks the second.
                int num = UnityEngine.Random.Range(0, totalFrequency);
                int cumFrequency = 0;

                foreach (InfoPowerUp ipu in powerups) {
                    if (num < (cumFrequency + ipu.frequency)) {
                        GameObject prefab = ipu.obj;
                        GameObject obj = (GameObject)GameObject.Instantiate(prefab);
                        obj.transform.parent = transform.parent;
                        obj.transform.localPosition = transform.localPosition;
                        obj.SetActive(true);

                        obj.AddComponent(typeof(DeleteObject));
                        break;
                    }
                    else {
                        cumFrequency += ipu.frequency;
                    }
                }
            }

            // Reached even when nothing qualified, so the component makes a single attempt.
            this.enabled = false;
        }
    }
}
