using System;
using System.Collections.Generic;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.UI
{
    /// <summary>
    /// The items the survivor found in scenario 6 (rows of InventoryItemStatic), and the cost
    /// multiplier per resource that the held items give.
    /// </summary>
    public class InventoryManager : MonoBehaviour, ISerializableData
    {
        /// <summary>
        /// The number of each item is its save key.
        /// </summary>
        private enum SaveLoadItem
        {
            ITEMIDS = 0,
        }

        private static InventoryManager _instance;

        public static InventoryManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Ids of the held items, in the order they were found.
        /// </summary>
        public List<int> ItemIds = new List<int>();

        private readonly Dictionary<ELogicResType, float> _reduceModifier = new Dictionary<ELogicResType, float>();

        /// <summary>
        /// What a cost of each resource is multiplied by: 1 less each held item's cut, multiplied
        /// together.
        /// </summary>
        public Dictionary<ELogicResType, float> ReduceModifier
        {
            get { return _reduceModifier; }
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
        }

        public void Initialize()
        {
            Reset();
        }

        public void Reset()
        {
            ItemIds.Clear();
            _RefreshModifier();
        }

        /// <summary>
        /// Keeps the item named by this localization key; a raised maximum applies at once. Null
        /// when no item has that name.
        /// </summary>
        public InventoryItemStatic AddItem(string locName)
        {
            List<InventoryItemStatic> rows = Singleton<StaticDataManager>.Instance.Filter<InventoryItemStatic>(r => r.LocName == locName);
            if (rows.Count == 0)
            {
                return null;
            }
            InventoryItemStatic item = rows[0];
            ItemIds.Add(item.Id);
            if (item.MaxIncrease > 0f)
            {
                LogicResManager.Instance.IncreaseMaxResource((ELogicResType)item.ResType, item.MaxIncrease);
            }
            _RefreshModifier();
            return item;
        }

        private void _RefreshModifier()
        {
            foreach (ELogicResType type in Enum.GetValues(typeof(ELogicResType)))
            {
                _reduceModifier[type] = 1f;
            }
            foreach (int id in ItemIds)
            {
                InventoryItemStatic item = Singleton<StaticDataManager>.Instance.Get<InventoryItemStatic>(id);
                _reduceModifier[(ELogicResType)item.ResType] *= 1f - item.ReducePercent;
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
            data[T(SaveLoadItem.ITEMIDS)] = ItemIds.ConvertAll(id => (object)id);
            return data;
        }

        /// <summary>
        /// The raised maximums are restored by LogicResManager's own save.
        /// </summary>
        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            ItemIds.Clear();
            List<object> ids = data[T(SaveLoadItem.ITEMIDS)] as List<object>;
            for (int i = 0; ids != null && i < ids.Count; i++)
            {
                ItemIds.Add(Convert.ToInt32(ids[i]));
            }
            _RefreshModifier();
        }
        #endregion
    }
}
