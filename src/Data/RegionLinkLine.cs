using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Manager;

namespace Assets.Script.Data
{
    /// <summary>
    /// A lane drawn between two regions: a trade lane ("NN") gathering the abilities that use it,
    /// or a culture link. While on, it carries a good per transport slot from its first region's
    /// harbour to the other's, each taking transportPeriods periods of play.
    /// </summary>
    public class RegionLinkLine : MonoBehaviour
    {
        public float transportPeriods = 1f;
        public List<int> AbilityIds = new List<int>();
        public int FromRegionId;
        public int ToRegionId;
        public string lineName;

        private Dictionary<int, float> _transports = new Dictionary<int, float>();

        public bool IsTurnedOn { get; private set; }

        public void Initialize(int belongRegion, int importRegion, string affectLink)
        {
            FromRegionId = belongRegion;
            ToRegionId = importRegion;
            lineName = affectLink;
            TurnOffLine();
        }

        public void TurnOnLine()
        {
            IsTurnedOn = true;
        }

        /// <summary>
        /// Stops the goods and draws the lane in the plain culture material.
        /// </summary>
        public void TurnOffLine()
        {
            IsTurnedOn = false;
            EndTransport();
            _SetMaterial(WorldManager.Instance.m_linkline_cultural);
        }

        /// <summary>
        /// Draws the lane in the trade material.
        /// </summary>
        public void SetColorHighlight()
        {
            _SetMaterial(WorldManager.Instance.m_linkline_economic);
        }

        /// <summary>
        /// Puts a good on the lane in this slot, if none is travelling there yet.
        /// </summary>
        public void StartTransport(int slot, int icon)
        {
            if (!_transports.ContainsKey(slot))
                _transports[slot] = 0f;
        }

        public void EndTransport()
        {
            _transports.Clear();
        }

        /// <summary>
        /// Moves the goods on; one arriving raises IconArivedHarborEventArgs for the far harbour
        /// and sets off again.
        /// </summary>
        private void Update()
        {
            int lane;
            if (!IsTurnedOn || !int.TryParse(lineName, out lane))
                return;
            foreach (int slot in new List<int>(_transports.Keys))
            {
                _transports[slot] += TimeManager.Instance.deltaTime / transportPeriods;
                if (_transports[slot] < 1f)
                    continue;
                _transports[slot] = 0f;
                EventManager.Instance.DispatchEvent(new IconArivedHarborEventArgs(ToRegionId, ToRegionId * 100 + lane));
            }
        }

        private void _SetMaterial(Material material)
        {
            if (material == null)
                return;
            foreach (Renderer line in GetComponentsInChildren<Renderer>(true))
                line.sharedMaterial = material;
        }
    }
}
