using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LORVINEX
{
    /// <summary>
    /// Projectile.
    /// </summary>
    public class Projectile : ALTBehaviour
    {
        #region Constant members ==============================================================================
        /// <summary>
        /// Seconds between recalculations of the camera half width.
        /// </summary>
        private const float HALF_WIDTH_INTERVAL = 10;
        
        #endregion ============================================================================================
        
        #region Public Members ================================================================================
        /// <summary>
        /// Direction.
        /// </summary>
        public Vector2 direction = new Vector2(1, 0);
        /// <summary>
        /// The speed.
        /// </summary>
        public float speed = 1;
        
        /// <summary>
        /// Which team are we going to slay?
        /// </summary>
        public Team team;
        #endregion ============================================================================================
        
        #region Private and Protected Members =================================================================
        /// <summary>
        /// Half the width of the camera.
        /// </summary>
        private float cameraHalfWidth = 0;
        #endregion ============================================================================================
        // Use this for initialization
        private void Start ()
        {
            // Direction is normalized so that speed alone sets the velocity magnitude.
            direction.Normalize();
        }
        
        // Update is called once per frame
        private void Update ()
        {
        
        }
        
        /// <summary>
        /// Called by Unity.
        /// </summary>
        private void OnEnable()
        {
            // The coroutine restarts on each enable, since a disabled pooled shot stops its
            // coroutines.
            StartCoroutine(CheckForOffscreen());
        }

        /// <summary>
        /// Rigidbody2d was reset code: https://docs.unity3d.com/ScriptReference/Rigidbody2D.html
        /// </summary>
        private void OnDisable()
        {
            // A pooled shot is deactivated rather than destroyed, so its motion is cleared so it
            // doesn't carry velocity into the next reuse.
            if (rigidbody2D != null)
            {
                rigidbody2D.velocity = default(Vector3);
                rigidbody2D.Sleep();
            }
        }

        /// <summary>
        /// Called by Unity.
        /// </summary>
        private void FixedUpdate()
        {
            if (rigidbody2D == null)
                return;

            // Velocity is rewritten every physics step, so outside forces cannot change the shot's
            // path.
            Vector2 newVelocity = direction * speed;
            rigidbody2D.velocity = newVelocity;

            // turn off if not visible
            if (Camera.main != null)
            {
                // A shot past the right edge, or past the edge it flies toward, is turned off and
                // returned to the pool.
                Vector3 cam = Camera.main.transform.position;
                float right = cam.x + cameraHalfWidth;
                float halfHeight = Camera.main.orthographicSize;
                if (transform.position.x > right
                    || (direction.x < 0 && transform.position.x < cam.x - cameraHalfWidth)
                    || (direction.y > 0 && transform.position.y > cam.y + halfHeight)
                    || (direction.y < 0 && transform.position.y < cam.y - halfHeight))
                    gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Computes a new half-width of the camera.
        /// </summary>
        private void ComputeCameraHalfWidth()
        {
            float vHeight = Camera.main.orthographicSize * 2.0f;
            // World width is the orthographic height times the aspect ratio, e.g. size 5 on
            // 1920x1080 gives 10 tall and about 17.8 wide, so half width is about 8.9.
            float vWidth = vHeight / Screen.height * Screen.width;
            cameraHalfWidth = vWidth * 0.5f;
        }

        /// <summary>
        /// Every X seconds recompute the camera half width, used to tell when we are off screen.
        /// </summary>
        /// <returns></returns>
        private IEnumerator CheckForOffscreen()
        {
            // Half width is recomputed on every pass in case the screen size or ortho size
            // changes.
            while (gameObject.activeSelf)
            {
                ComputeCameraHalfWidth();
                yield return new WaitForSeconds(HALF_WIDTH_INTERVAL);
            }
            yield return null;
        }

        /// <summary>
        /// Someone hit us, maybe.
        /// </summary>
        /// <param name="col">Col.</param>
        private void OnTriggerEnter2D(Collider2D col)
        {
            // Only colliders with a shared physics material are considered, since team is told by
            // material name.
            if (col != null && col.sharedMaterial != null)
            {
                Hashtable table = new Hashtable();
                table.Add("name", gameObject.name);
                table.Add("gameobject", col.gameObject);

                // A hit only counts against the opposite team; same-team contact posts nothing.
                if (col.sharedMaterial.name == "Player" && team == Team.Enemy)
                    GetNotifyMgr().PostNotify(NotifyType.VehicleLaserHitPlayer, this, table);
                else if (col.sharedMaterial.name == "Enemy" && team == Team.Player)
                    GetNotifyMgr().PostNotify(NotifyType.VehicleLaserHitEnemy, this, table);
            }
        }
    }
}
