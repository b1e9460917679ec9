using UnityEngine;
using System.Collections;

namespace LORVINEX
{
	/// <summary>
	/// Attach to gameobject of type collider which is a 'roadkill' object.
	/// </summary>
	public class RoadPit : ALTBehaviour
	{
        /// <summary>
        /// Check if we are colliding with the player or enemy and do what should be done about it by the rules of the game.
        /// </summary>
        /// <param name="other">Other.</param>
        private void CheckCollision(Collider2D other)
        {
            // With no player object the pit ignores every contact, enemies and civilians included.
            GameObject playerGO = GameMgr.Instance.GetPlayerGO();
            if (playerGO == null)
                return;

            // who hit it? Is it the player? Is it the enemy?
            if (other.gameObject == playerGO)
            {
                // player in pit, lost game
                NotifyMgr notifyMgr = GetNotifyMgr();
                if (notifyMgr != null)
                {
                    Hashtable table = new Hashtable();
                    table.Add("name", gameObject.name);
                    table.Add("gameobject", gameObject);
                    // Trigger and collision stay events both call this, so the kill notice is
                    // posted on every physics step the player stays inside.
                    notifyMgr.PostNotify(NotifyType.RunPitKillPlayer, this, table);
                }
            }
            else
            {
                // AI or civilian in rd pit
                NotifyMgr notifyMgr = GetNotifyMgr();
                if (notifyMgr == null)
                    return;

                // An Enemy is told apart by its component and killed through a notice.
                Enemy enemy = other.gameObject.GetComponent<Enemy>();
                if (enemy != null)
                {
                    Hashtable table = new Hashtable();
                    table.Add("gameobject", other.gameObject);
                    notifyMgr.PostNotify(NotifyType.RunPitKillEnemy, this, table);
                }
                else
                {
                    // look for civilian, just set active false
                    CivilianMovement comp = other.gameObject.GetComponent<CivilianMovement>();
                    if (comp != null)
                    {
                        // A civilian is only deactivated; objects with neither component are left
                        // alone.
                        comp.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Raises the trigger enter2 d event.
        /// </summary>
        /// <param name="other">Other.</param>
        private void OnTriggerEnter2D(Collider2D other)
        {
            CheckCollision(other);
        }

        /// <summary>
        /// Raises the trigger stay2 d event.
        /// </summary>
        /// <param name="other">Other.</param>
        private void OnTriggerStay2D(Collider2D other)
        {
            // Stay events catch bodies that were already overlapping when the pit was enabled.
            CheckCollision(other);
        }

        /// <summary>
        /// Raises the collision enter2 d event.
        /// </summary>
        /// <param name="other">Other.</param>
        private void OnCollisionEnter2D(Collision2D other)
        {
            CheckCollision(other.collider);
        }

        /// <summary>
        /// Raises the collision stay2 d event.
        /// </summary>
        /// <param name="other">Other.</param>
        private void OnCollisionStay2D(Collision2D other)
        {
            CheckCollision(other.collider);
        }
    }
}
