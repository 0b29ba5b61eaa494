/*
 * Fills one row of the exploration choice list from a static area record and passes the player's
 * pick to the exploration manager. Init must run before OnClick, because it stores the index and
 * area ids that OnClick forwards. Init reads the area record, the visited state and the reward
 * items, then scales the fuel and health costs and tints each one by whether the current stock
 * covers it. If the record is missing, the ids are still stored but every label keeps what it
 * showed before.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Script;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Models;
using Assets.Script.Localization;


namespace Assets.Script.UI
{
    public class ExploreSelectOption : MonoBehaviour
    {
        public Material MatGrey;

        /// <summary>
        /// Only Init sets these (NonSerialized keeps the inspector from doing so). IndexId is the
        /// visit-tracking key for IsVisited, and AreaID is the static record key; both are passed
        /// to ConfirmExplore.
        /// </summary>
        [System.NonSerialized]
        public int IndexId;
        [System.NonSerialized]
        public int AreaID;

        public Text Text_OptionName;
        public Text Text_Visited;
        public GameObject Go_RiskyHint;

        public Text[] Text_GainItemName_Arr;

        public Text Text_Cost_Fuel;
        public Text Text_Cost_Health;

        public Button Button_Explore;

        /// <summary>
        /// Cost label colours: the first when the current stock is at least the cost, the second
        /// when it falls short.
        /// </summary>
        public static Color ResEnoughColor = new Color(166.0f / 255, 210.0f / 255, 243.0f / 255);
        public static Color ResLackColor = new Color(189.0f / 255, 37.0f / 255, 37.0f / 255);

        public void Init(int nIndexId, int nAreaId)
        {
            this.IndexId = nIndexId;
            this.AreaID = nAreaId;

            var infoData = Singleton<StaticDataManager>.Instance.Get<BlockExploreArea>(nAreaId);
            if (infoData == null)
            {
                Debug.LogWarning("can not find areaId: " + nAreaId);
                return;
            }

            this.Text_OptionName.text = LocalizationManager.Instance.GetText(infoData.Loc_Name);

            var bVisited = Singleton<ExploreManager>.Instance.IsVisited(this.IndexId);
            this.Text_Visited.gameObject.SetActive(bVisited);
            // A visited area keeps its button but relabels it as exploring again.
            this.Button_Explore.GetComponentInChildren<Text>().text = 
                LocalizationManager.Instance.GetText(bVisited ? "LOC_Scenario6_Exploration_ExploreAgain" : "LOC_UI_Explore_Btn");

            // 是否显示危险提示
            this.Go_RiskyHint.gameObject.SetActive(infoData.Danger_Level > 1);

            // 获得物品
            for (int i = 0; i < infoData.Gain_ItemArr.Length; i++)
            {
                // Slot i shows entry i, so each reward entry needs a matching text whose parent
                // object is the slot that gets toggled.
                var itemName = infoData.Gain_ItemArr[i];
                // An empty or "0" entry means no item in that slot, and the slot's parent is
                // hidden.
                if (string.IsNullOrEmpty(itemName) || "0".Equals(itemName))
                {
                    this.Text_GainItemName_Arr[i].transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    this.Text_GainItemName_Arr[i].transform.parent.gameObject.SetActive(true);
                    this.Text_GainItemName_Arr[i].text = LocalizationManager.Instance.GetText(itemName);
                }
            }

            // Each cost is scaled by the inventory's reduce modifier and then floored: cost 15
            // with modifier 0.8 gives 12.0 → 12, and with 0.75 gives 11.25 → 11.
            var nResCost_Fuel = Mathf.FloorToInt((float)infoData.ResCost_Fuel * InventoryManager.Instance.ReduceModifier[ELogicResType.eStart]);
            var nResCost_Health = Mathf.FloorToInt((float)infoData.ResCost_Health * InventoryManager.Instance.ReduceModifier[ELogicResType.Health]);
            this.Text_Cost_Fuel.text = "-" + nResCost_Fuel;
            // Only a strictly greater cost counts as lacking, so a cost equal to the current stock
            // is shown as enough.
            if (nResCost_Fuel > LogicResManager.Instance.GetCurResourceValue(ELogicResType.eStart))
            {
                this.Text_Cost_Fuel.color = ResLackColor;
            }
            else
            {
                this.Text_Cost_Fuel.color = ResEnoughColor;
            }

            this.Text_Cost_Health.text = "-" + nResCost_Health;
            if (nResCost_Health > LogicResManager.Instance.GetCurResourceValue(ELogicResType.Health))
            {
                this.Text_Cost_Health.color = ResLackColor;
            }
            else
            {
                this.Text_Cost_Health.color = ResEnoughColor;
            }
        }

        public void OnClick()
        {
            // Hides the selection panel before confirming, so the panel is gone before the
            // confirmed exploration runs.
            UIManager.Instance.ShowPanel(UIPanelType.ExploreSelect, false, false);

            Singleton<ExploreManager>.Instance.ConfirmExplore(this.IndexId, this.AreaID);
        }
    }
}
