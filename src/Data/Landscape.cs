using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Plugin.Models;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;

namespace Assets.Script.Data
{
    /// <summary>
    /// The landscape of a block: a weight (0..1) per landscape type, from the block's
    /// BlockListStatic row. A disaster can change it, e.g. a tsunami turns it into sea.
    /// </summary>
    public class Landscape : MonoBehaviour
    {
        private Block _block;
        private Dictionary<ELandscapeType, float> _weights = new Dictionary<ELandscapeType, float>();
        private bool _isChanged;

        public void Initialize()
        {
            _block = GetComponent<Block>();
            Reset();
        }

        /// <summary>
        /// Back to the weights of the table.
        /// </summary>
        public void Reset()
        {
            BlockListStatic table = _block.BlockTable;
            _weights.Clear();
            _weights[ELandscapeType.CITY] = table.City;
            _weights[ELandscapeType.MOUNTAIN] = table.Mountain;
            _weights[ELandscapeType.RIVER] = table.River;
            _weights[ELandscapeType.FOREST] = table.Forest;
            _weights[ELandscapeType.CROPS] = table.Crops;
            _weights[ELandscapeType.BARREN] = table.Barren;
            _weights[ELandscapeType.DESERT] = table.Desert;
            _weights[ELandscapeType.SEA] = table.Sea;
            _weights[ELandscapeType.ICE] = table.Ice;
            _isChanged = false;
        }

        /// <summary>
        /// The types present (weight above 0), heaviest first.
        /// </summary>
        public List<ELandscapeType> GetLandscapeTypeList()
        {
            List<ELandscapeType> types = new List<ELandscapeType>();
            foreach (KeyValuePair<ELandscapeType, float> pair in _weights)
                if (pair.Value > 0f)
                    types.Add(pair.Key);
            types.Sort((a, b) => _weights[a] != _weights[b] ? _weights[b].CompareTo(_weights[a]) : a.CompareTo(b));
            return types;
        }

        public float GetLandscapeWeightByType(ELandscapeType type)
        {
            float weight;
            return _weights.TryGetValue(type, out weight) ? weight : 0f;
        }

        /// <summary>
        /// Turns the block into the new landscape; the block then deals with what stood on it.
        /// </summary>
        public void ChangeLandscapeByType(ELandscapeChangeType changeType)
        {
            if (changeType == ELandscapeChangeType.SEA)
            {
                _weights.Clear();
                _weights[ELandscapeType.SEA] = 1f;
            }
            _isChanged = true;
            _block.OnLandscapeChange(changeType);
        }

        public bool IsLandscapeChanged()
        {
            return _isChanged;
        }

        /// <summary>
        /// "0": changed or not; "1": the weights by type number.
        /// </summary>
        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            List<float> weights = new List<float>();
            foreach (ELandscapeType type in Enum.GetValues(typeof(ELandscapeType)))
                weights.Add(GetLandscapeWeightByType(type));
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["0"] = _isChanged;
            data["1"] = weights;
            return data;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            _isChanged = Convert.ToBoolean(data["0"]);
            List<object> weights = data["1"] as List<object>;
            for (int i = 0; weights != null && i < weights.Count; i++)
                _weights[(ELandscapeType)i] = Convert.ToSingle(weights[i]);
        }
    }
}
