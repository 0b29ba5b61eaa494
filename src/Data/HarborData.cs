using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Manager;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;

namespace Assets.Script.Data
{
    /// <summary>
    /// A harbour at one end of a trade lane (id = region * 100 + lane). It is active, and its
    /// object shown, while its lane is on and its region stands; in scenario 5 it holds the income
    /// of the lane's trade until collected.
    /// </summary>
    public class HarborData
    {
        public int Id;
        public GameObject HarborObj;
        public bool IsActive;
        public float currencyNotCollect;

        public void Initialize(int id, GameObject harborObj)
        {
            Id = id;
            HarborObj = harborObj;
            Reset();
        }

        public void Reset()
        {
            currencyNotCollect = 0f;
            _SetActive(false);
        }

        /// <summary>
        /// Follows the lane after the period's update of its trade line.
        /// </summary>
        public void OnUpdateHarborData(LearntAbility ability, RegionLinkLine linkScript)
        {
            Region region = WorldManager.Instance[Id / 100];
            _SetActive(linkScript.IsTurnedOn && region != null && !region.GetRegionDestroyed());
        }

        private void _SetActive(bool isActive)
        {
            IsActive = isActive;
            HarborObj.SetActive(isActive);
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["0"] = IsActive;
            data["1"] = currencyNotCollect;
            return data;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            _SetActive(Convert.ToBoolean(data["0"]));
            currencyNotCollect = Convert.ToSingle(data["1"]);
        }
    }
}
