using Assets.Script.Localization;
using Assets.Script.Manager;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// Description pop-up of the selected region, or of a clicked city's region: its name and
    /// what its carbon, awareness and profit are like. The HUD's own pop-outs close when it
    /// opens, and the globe's marker pop-ups close it when they open.
    /// </summary>
    public class Panel_Description : UIPanelBase
    {
        public Text titleText;
        public Text carbonText;
        public Text awarenessText;
        public Text profitText;

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.PopUp_Description;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.Normal;
        }

        public override void OnShowPanel()
        {
            Panel_InGameHUD hud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            if (hud != null)
            {
                hud.DeactiveDescriptionPanel();
            }
            ShowRegion(WorldManager.Instance.GetCurrentSelectRegion());
        }

        /// <summary>
        /// Shows the region's name and overviews; a city's popup shows its own region.
        /// </summary>
        public void ShowRegion(int regionId)
        {
            RegionTableStatic region = Singleton<StaticDataManager>.Instance.Get<RegionTableStatic>(regionId);
            bool hasRegion = region != null;
            titleText.text = hasRegion ? LocalizationManager.Instance.GetText(region.LocName) : string.Empty;
            carbonText.text = hasRegion ? LocalizationManager.Instance.GetText(region.LocCarbonoverview) : string.Empty;
            awarenessText.text = hasRegion ? LocalizationManager.Instance.GetText(region.LocAwarenessoverview) : string.Empty;
            profitText.text = hasRegion ? LocalizationManager.Instance.GetText(region.LocProfitoverview) : string.Empty;
        }

        public override void OnHidePanel()
        {
        }

        public void OnClickClose()
        {
            UIManager.Instance.ShowPanel(GetPanelType(), false);
        }
    }
}
