using Assets.Script.Manager.General;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// The disaster tokens the player gathers from CO2 bubbles, up to a full disaster button.
    /// From phase 3 on they also charge by one each period when the equipped powers allow it.
    /// </summary>
    public class DisasterPointManager
    {
        public int MaxPoints { get; private set; }
        public int DisasterPoints { get; private set; }

        public DisasterPointManager(int maxPoints)
        {
            MaxPoints = maxPoints;
        }

        /// <summary>
        /// Adds tokens, keeping at most MaxPoints; reaching the top announces a full button.
        /// </summary>
        public void Increase(int token)
        {
            bool wasFull = DisasterPoints >= MaxPoints;
            DisasterPoints = Mathf.Clamp(DisasterPoints + token, 0, MaxPoints);
            EventManager.Instance.DispatchEvent(new DisasterPointIncreasedEventArgs(DisasterPoints));
            if (!wasFull && DisasterPoints >= MaxPoints)
            {
                EventManager.Instance.DispatchEvent(new OnDisasterButtonFullArgs());
            }
        }

        public void OnUpdatePerPeriod()
        {
            if (DisasterPoints < MaxPoints && WorldManager.Instance.CurrentGamePhase >= GamePhase.Phase3
                && SkillMapManager.Instance.IsTokenAutoChargeAfterPhase3())
            {
                Increase(1);
            }
        }
    }
}
