using System;
using System.Collections.Generic;
using Assets.Script.Localization;
using Assets.Script.Manager;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.UI
{
    /// <summary>
    /// Exploring in scenario 6: offers the places (BlockExploreArea rows) of the region the
    /// survivor is in, and an exploration pays fuel and food for the items found there. Reached
    /// through Singleton; TravelManager resets and saves it with the journey.
    /// </summary>
    public class ExploreManager : ISerializableData
    {
        /// <summary>
        /// The number of each item is its save key.
        /// </summary>
        private enum SaveLoadItem
        {
            REGIONID = 0,
            VISITED,
            EXPLORECOUNT,
        }

        private int _regionId;
        private readonly List<int> _visited = new List<int>();

        /// <summary>
        /// Explorations made in this game.
        /// </summary>
        public int ExploreCount { get; private set; }

        public void Reset()
        {
            _regionId = 0;
            _visited.Clear();
            ExploreCount = 0;
        }

        /// <summary>
        /// True when the option at this index was explored since the survivor came to the region.
        /// </summary>
        public bool IsVisited(int indexId)
        {
            _SyncRegion();
            return _visited.Contains(indexId);
        }

        /// <summary>
        /// Shows the explore choice with one option per place of the current region; options
        /// beyond them are hidden.
        /// </summary>
        public void StartExplore()
        {
            _SyncRegion();
            int regionId = _regionId;
            UIPanelBase panel = UIManager.Instance.ShowPanel(UIPanelType.ExploreSelect, true);
            if (panel == null)
            {
                return;
            }
            List<BlockExploreArea> areas = Singleton<StaticDataManager>.Instance.Filter<BlockExploreArea>(a => a.BelongRegion == regionId);
            ExploreSelectOption[] options = panel.GetComponentsInChildren<ExploreSelectOption>(true);
            for (int i = 0; i < options.Length; i++)
            {
                options[i].gameObject.SetActive(i < areas.Count);
                if (i < areas.Count)
                {
                    options[i].Init(i, areas[i].Id);
                }
            }
        }

        /// <summary>
        /// Explores the place if the fuel and food suffice: pays the costs (cut by the held
        /// items), keeps the items found, whose resources are added, and shows the change on the
        /// scenario 6 HUD.
        /// </summary>
        public void ConfirmExplore(int indexId, int areaID)
        {
            BlockExploreArea area = Singleton<StaticDataManager>.Instance.Get<BlockExploreArea>(areaID);
            LogicResManager resources = LogicResManager.Instance;
            Dictionary<ELogicResType, float> reduce = InventoryManager.Instance.ReduceModifier;
            int fuel = Mathf.FloorToInt(area.ResCost_Fuel * reduce[ELogicResType.eStart]);
            int food = Mathf.FloorToInt(area.ResCost_Health * reduce[ELogicResType.Health]);
            if (fuel > resources.GetCurResourceValue(ELogicResType.eStart) || food > resources.GetCurResourceValue(ELogicResType.Health))
            {
                return;
            }

            Dictionary<ELogicResType, int> changes = new Dictionary<ELogicResType, int>();
            changes[ELogicResType.eStart] = -fuel;
            changes[ELogicResType.Health] = -food;
            List<string> found = new List<string>();
            foreach (string itemName in area.Gain_ItemArr)
            {
                InventoryItemStatic item = string.IsNullOrEmpty(itemName) || itemName == "0" ? null : InventoryManager.Instance.AddItem(itemName);
                if (item == null)
                {
                    continue;
                }
                found.Add(LocalizationManager.Instance.GetText(itemName));
                ELogicResType type = (ELogicResType)item.ResType;
                int change;
                changes.TryGetValue(type, out change);
                changes[type] = change + item.ResValue;
            }
            _SyncRegion();
            if (!_visited.Contains(indexId))
            {
                _visited.Add(indexId);
            }
            ExploreCount++;

            resources.ChangeCurResource(changes, EResChangeReason.travelReward);
            Panel_Hud_Scenario6 hud = UIManager.Instance.GetPanel(UIPanelType.Hud_Scenario6) as Panel_Hud_Scenario6;
            if (hud != null)
            {
                hud.DisplayResChangeEffect(changes, string.Join(", ", found.ToArray()));
            }
        }

        /// <summary>
        /// Forgets the visited options once the survivor is in another region.
        /// </summary>
        private void _SyncRegion()
        {
            int regionId = TravelManager.Instance.CurrentRegionId;
            if (regionId != _regionId)
            {
                _regionId = regionId;
                _visited.Clear();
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
            data[T(SaveLoadItem.REGIONID)] = _regionId;
            data[T(SaveLoadItem.VISITED)] = _visited.ConvertAll(i => (object)i);
            data[T(SaveLoadItem.EXPLORECOUNT)] = ExploreCount;
            return data;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            Reset();
            _regionId = Convert.ToInt32(data[T(SaveLoadItem.REGIONID)]);
            ExploreCount = Convert.ToInt32(data[T(SaveLoadItem.EXPLORECOUNT)]);
            List<object> visited = data[T(SaveLoadItem.VISITED)] as List<object>;
            for (int i = 0; visited != null && i < visited.Count; i++)
            {
                _visited.Add(Convert.ToInt32(visited[i]));
            }
        }
        #endregion
    }
}
