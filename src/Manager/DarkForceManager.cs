using System;
using System.Collections.Generic;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// The player's dark force points (DFP): earned from collected coins and world reactions,
    /// spent on abilities, bribes and wars. Here DFP come only from those calls; a scenario's
    /// subclass adds income per period or on a phase change.
    /// </summary>
    public class DarkForceManager : MonoBehaviour, ISerializableData
    {
        /// <summary>
        /// The number of each item is its save key.
        /// </summary>
        private enum SaveLoadItem
        {
            DARKFORCEPOINTS = 0,
        }

        private static DarkForceManager _instance;

        public static DarkForceManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Balance at the start of a new game, enough for a first ability.
        /// </summary>
        public float InitialDarkForcePoints = 30f;

        private float _darkForcePoints;

        /// <summary>
        /// The whole points of the balance; fractions of income are kept until they add up.
        /// </summary>
        public int DarkForcePoints
        {
            get { return Mathf.FloorToInt(_darkForcePoints); }
        }

        private void Awake()
        {
            _instance = this;
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
            if (EventManager.Instance != null)
            {
                EventManager.Instance.OnGamePhaseChange -= OnGamePhaseChange;
            }
        }

        /// <summary>
        /// Listens to game phase changes and sets the starting balance. Needs EventManager.
        /// </summary>
        public void Initialize()
        {
            EventManager.Instance.OnGamePhaseChange -= OnGamePhaseChange;
            EventManager.Instance.OnGamePhaseChange += OnGamePhaseChange;
            Reset();
        }

        public void Reset()
        {
            _darkForcePoints = InitialDarkForcePoints;
        }

        /// <summary>
        /// Adds the amount (a negative one takes away, never below 0) and dispatches
        /// DarkForcePointIncreasedEventArgs with the amount.
        /// </summary>
        public void IncreaseDFP(float fCurrency)
        {
            _darkForcePoints = Mathf.Max(0f, _darkForcePoints + fCurrency);
            EventManager.Instance.DispatchEvent(new DarkForcePointIncreasedEventArgs(fCurrency));
        }

        /// <summary>
        /// Pays the amount; the balance does not go below 0.
        /// </summary>
        public void DecreaseDFP(int cost)
        {
            _darkForcePoints = Mathf.Max(0f, _darkForcePoints - cost);
        }

        /// <summary>
        /// Runs once per period. The base scenarios have no income per period.
        /// </summary>
        public virtual void OnUpdatePerPeriod()
        {
        }

        /// <summary>
        /// Runs on each game phase change. The base scenarios give no phase bonus.
        /// </summary>
        protected virtual void OnGamePhaseChange(object sender, GamePhaseChangeEventArgs args)
        {
        }

        #region Save and load
        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data[T(SaveLoadItem.DARKFORCEPOINTS)] = _darkForcePoints;
            return data;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            _darkForcePoints = Convert.ToSingle(data[T(SaveLoadItem.DARKFORCEPOINTS)]);
        }
        #endregion
    }
}
