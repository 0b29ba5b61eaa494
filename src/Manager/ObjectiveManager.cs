using System;
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.UI;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// The objectives of scenario 6 (ObjectiveStatic rows), done one after the other from the
    /// start of play. The scenario is won when the last one is done.
    /// </summary>
    public class ObjectiveManager : MonoBehaviour, ISerializableData
    {
        /// <summary>
        /// The number of each item is its save key.
        /// </summary>
        private enum SaveLoadItem
        {
            CURRENTINDEX = 0,
        }

        private static ObjectiveManager _instance;

        public static ObjectiveManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Raised when the objectives start and each time the current one changes.
        /// </summary>
        public event Action OnUpdateObjective;

        private List<ObjectiveStatic> _objectives = new List<ObjectiveStatic>();

        /// <summary>
        /// Index of the current objective; -1 before the start.
        /// </summary>
        private int _currentIndex = -1;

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
        }

        public void Initialize()
        {
            _objectives = Singleton<StaticDataManager>.Instance.Filter<ObjectiveStatic>(o => true);
            Reset();
        }

        public void Reset()
        {
            _currentIndex = -1;
        }

        public void OnObjectiveStarted()
        {
            _currentIndex = 0;
            _Raise();
        }

        /// <summary>
        /// The objective to do now; null before the start and after the last one.
        /// </summary>
        public ObjectiveBase GetCurrentObjective()
        {
            if (_currentIndex < 0 || _currentIndex >= _objectives.Count)
            {
                return null;
            }
            ObjectiveBase objective = new ObjectiveBase();
            objective.LocObj = _objectives[_currentIndex].LocObj;
            return objective;
        }

        public bool IsAllObjectiveFinished()
        {
            return _objectives.Count > 0 && _currentIndex >= _objectives.Count;
        }

        /// <summary>
        /// True while the first objective is the current one.
        /// </summary>
        public bool IsInitialState()
        {
            return _currentIndex == 0;
        }

        /// <summary>
        /// Moves on when the current objective is done: the HUD ticks it off and rolls to the
        /// next one.
        /// </summary>
        public void CheckObjective()
        {
            if (_currentIndex < 0 || _currentIndex >= _objectives.Count)
            {
                return;
            }
            ObjectiveStatic objective = _objectives[_currentIndex];
            bool inRegion = objective.TargetRegion == 0 || TravelManager.Instance.CurrentRegionId == objective.TargetRegion;
            if (!inRegion || Singleton<ExploreManager>.Instance.ExploreCount < objective.ExploreCount)
            {
                return;
            }
            _currentIndex++;
            Panel_Hud_Scenario6 hud = UIManager.Instance.GetPanel(UIPanelType.Hud_Scenario6) as Panel_Hud_Scenario6;
            if (hud != null)
            {
                hud.CheckObjective(objective.LocObj);
            }
            _Raise();
        }

        private void _Raise()
        {
            if (OnUpdateObjective != null)
            {
                OnUpdateObjective();
            }
        }

        #region Save and load
        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data[T(SaveLoadItem.CURRENTINDEX)] = _currentIndex;
            return data;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            _currentIndex = data.ContainsKey(T(SaveLoadItem.CURRENTINDEX)) ? Convert.ToInt32(data[T(SaveLoadItem.CURRENTINDEX)]) : -1;
        }
        #endregion
    }
}
