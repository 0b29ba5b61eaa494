using System.Collections.Generic;
using Assets.Script.Localization;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// Scenario 6 inventory: the survivor's fuel, food and water against their maximums, and the
    /// items found so far with what they cut from costs or add to a maximum. In the loot layout
    /// the item found last is shown on top. The game pauses while it is open.
    /// </summary>
    public class Panel_Inventory : UIPanelBase
    {
        public Text fuelText;
        public Text foodText;
        public Text waterText;

        /// <summary>
        /// Hidden template of an item row (children "Name" and "Effect" with a Text each), cloned
        /// under itemGrid.
        /// </summary>
        public GameObject itemSample;
        public Transform itemGrid;
        public GameObject emptyHint;

        public GameObject dropGroup;
        public Text dropText;

        private readonly List<GameObject> _rows = new List<GameObject>();

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.Inventory;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.StopGame;
        }

        public override void OnShowPanel()
        {
            ApplyTimeType(true);
            fuelText.text = _ResourceText(ELogicResType.eStart);
            foodText.text = _ResourceText(ELogicResType.Health);
            waterText.text = _ResourceText(ELogicResType.Jeep);

            foreach (GameObject row in _rows)
            {
                Destroy(row);
            }
            _rows.Clear();
            itemSample.SetActive(false);
            foreach (int itemId in InventoryManager.Instance.ItemIds)
            {
                InventoryItemStatic item = Singleton<StaticDataManager>.Instance.Get<InventoryItemStatic>(itemId);
                GameObject row = Instantiate(itemSample, itemGrid);
                row.SetActive(true);
                row.transform.Find("Name").GetComponent<Text>().text = LocalizationManager.Instance.GetText(item.LocName);
                string effect = string.Empty;
                if (item.ReducePercent > 0f)
                {
                    effect += "-" + Mathf.RoundToInt(item.ReducePercent * 100f) + "% ";
                }
                if (item.MaxIncrease > 0f)
                {
                    effect += "+" + Mathf.RoundToInt(item.MaxIncrease) + " max";
                }
                row.transform.Find("Effect").GetComponent<Text>().text = effect.Trim();
                _rows.Add(row);
            }
            emptyHint.SetActive(_rows.Count == 0);
            dropGroup.SetActive(false);
        }

        public override void OnHidePanel()
        {
            ApplyTimeType(false);
        }

        /// <summary>
        /// The loot layout puts the item found last on top; the normal layout shows the list only.
        /// </summary>
        public void SetLayoutDrop(bool isLoot)
        {
            List<int> items = InventoryManager.Instance.ItemIds;
            bool showDrop = isLoot && items.Count > 0;
            dropGroup.SetActive(showDrop);
            if (showDrop)
            {
                InventoryItemStatic item = Singleton<StaticDataManager>.Instance.Get<InventoryItemStatic>(items[items.Count - 1]);
                dropText.text = LocalizationManager.Instance.GetText(item.LocName);
            }
        }

        public void OnClickClose()
        {
            SoundManager.PlaySFX("ui_close");
            UIManager.Instance.ShowPanel(GetPanelType(), false);
        }

        private static string _ResourceText(ELogicResType type)
        {
            return Mathf.FloorToInt(LogicResManager.Instance.GetCurResourceValue(type)) + " / " + Mathf.FloorToInt(LogicResManager.Instance.GetMaxResourceValue(type));
        }
    }
}
