/*
 * Replaces a spawn marker with one enemy when the marker starts. It filters the enemy data down to
 * entries that are enabled, have a prefab, are unlocked by the saved player level, fit the
 * distance, match the current run theme and have an allowed land or air type. It then picks one at
 * random, places it where the marker was, drops it onto the ground and destroys the marker. If
 * nothing qualifies, the marker stays and no enemy appears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace LORVINEX
{
    public class GenerateEnemy : ALTBehaviour
    {
        public bool spawnAir;
        public bool spawnLand = true;

        public GenerateEnemy()
        {
        }

        void Start()
        {
            List<InfoEnemy> enemies = new List<InfoEnemy>();

            DataEnemy de = GameMgr.Instance.GetDataEnemy();
            if (de == null) {
                return;
            }

            // -1 means no distance is known, which turns the minDistance check below off.
            int travelledDistance = -1;
            int level = GameMgr.GetUDM().GetInt("PlayerLevel", 0);

            GameObject goPlayer = GameMgr.Instance.GetPlayerGO();
            if (goPlayer != null) {
                RunnerController rc = goPlayer.GetComponent<RunnerController>();
                if (rc != null) {
                    travelledDistance = rc.GetTotalTravelDistance();
                    int offset = (int)transform.position.x;
                    // Adding offset minus the distance leaves travelledDistance equal to the
                    // marker's x truncated to an int: at x 57.8 with 40 travelled, 40 + (57 - 40)
                    // gives 57.
                    travelledDistance += (offset - travelledDistance);
                }
            }

            foreach (InfoEnemy ie in de.infos) {
                if (!ie.use) {
                    continue;
                }

                if (ie.obj == null) {
                    continue;
                }

                if (ie.playerLevel > level) {
                    Util.Log("Skipping enemy " + ie.obj.name + " because player has not reached this level yet");
                    continue;
                }

                if (travelledDistance > -1 && ie.minDistance > travelledDistance) {
                    Util.Log("Skipping enemy " + ie.obj.name + " because minDistance=" + ie.minDistance + " < travelledDistance=" + travelledDistance);
                    continue;
                }
                string theme = GetThemeName();
                if (!DataSection.ValidWithTheme(theme, ie.themes)) {
                    Util.Log("Enemy not valid with current theme " + ie.obj.name);
                    continue;
                }
                // Each entry is added at most once, since an InfoEnemy has a single type.
                if (ie.type == InfoEnemy.Type.Land && spawnLand) {
                    enemies.Add(ie);
                }
                if (ie.type == InfoEnemy.Type.Air && spawnAir) {
                    enemies.Add(ie);
                }
            }

            if (enemies.Count > 0) {
                // Every candidate is equally likely; the integer Range excludes its maximum, so
                // idx stays inside the list.
                int idx = UnityEngine.Random.Range(0, enemies.Count);
                GameObject prefab = enemies[idx].obj;
                GameObject obj = (GameObject)GameObject.Instantiate(prefab);
                obj.transform.parent = transform.parent;
                obj.transform.localPosition = transform.localPosition;
                obj.SetActive(true);
                SpawnEnemyCustom(obj);
                Destroy(gameObject);
            }
        }

        string GetThemeName()
        {
            if (GetGameStateMgr() == null) {
                return string.Empty;
            }

            GameStateMgr gsm = GetGameStateMgr();
            GSRun gsr = (GSRun)gsm.GetCurrentState();
            if (gsr == null) {
                return string.Empty;
            }

            return gsr.GetThemeName();
        }

        /// <summary>
        /// Only bodies with positive gravity are moved: the spawn point goes 0.1 above the Ground
        /// layer surface found by a ray cast upward first, then downward if that ray hits nothing,
        /// and the body is woken so physics acts on it at once.
        /// </summary>
        public static void SpawnEnemyCustom(GameObject clone)
        {
            if (clone.rigidbody2D == null) {
                return;
            }

            if (clone.rigidbody2D.gravityScale <= 0) {
                return;
            }

            Vector3 pos = clone.transform.position;

            int layerMask = LayerMask.GetMask(new string[] { "Ground" });

            RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.up, Mathf.Infinity, layerMask);
            if (hit.collider == null) {
                hit = Physics2D.Raycast(pos, -Vector2.up, Mathf.Infinity, layerMask);
            }

            pos.y = hit.point.y + 0.1F;
            clone.transform.position = pos;
            clone.rigidbody2D.WakeUp();
        }
    }
}
