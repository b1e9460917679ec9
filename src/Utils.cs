/*
 * Two small value types: one pairs a Transform with a position, the other pairs a RunnerGround
 * with a RunnerSky.
 */
using UnityEngine;

namespace LORVINEX
{
    /// <summary>
    /// Copies of this struct share the same Transform object but each holds its own position value.
    /// </summary>
    public struct ResetInfo
    {
        public Transform t;
        public Vector3 position;

        public ResetInfo(Transform _t, Vector3 _position)
        {
            t = _t;
            position = _position;
        }
    }

    public struct RunnerAssociation
    {
        public RunnerGround ground;
        public RunnerSky sky;

        public RunnerAssociation(RunnerGround groundRunner, RunnerSky skyRunner)
        {
            ground = groundRunner;
            sky = skyRunner;
        }
    }
}
