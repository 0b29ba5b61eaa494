using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Skill
{
    /// <summary>
    /// Carries a travelling disaster (a hurricane) along its track: one track point per period,
    /// facing the globe centre at each.
    /// </summary>
    public class DisasterController
    {
        private Queue<Vector3> _path = new Queue<Vector3>();

        /// <summary>
        /// Puts the disaster at start and queues the track; a null track leaves it in place.
        /// </summary>
        public void Move(DisasterBase disaster, Vector3 start, List<Vector3> path)
        {
            disaster.transform.position = start;
            _path = path == null ? new Queue<Vector3>() : new Queue<Vector3>(path);
        }

        /// <summary>
        /// The track points still ahead.
        /// </summary>
        public List<Vector3> GetPath()
        {
            return new List<Vector3>(_path);
        }

        /// <summary>
        /// Moves to the next track point, if any is left.
        /// </summary>
        public void Step(DisasterBase disaster)
        {
            if (_path.Count == 0)
            {
                return;
            }
            disaster.transform.position = _path.Dequeue();
            disaster.transform.LookAt(GameConstConfig.earthcenter);
        }
    }
}
