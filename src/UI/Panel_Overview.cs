/*
 * Each time the panel is shown, it reads WorldManager and DarkForceManager and fills the summary
 * texts and the region rows; nothing updates while it stays open. Region rows are matched to
 * regions by position, with row index plus one used as the region id. Showing the panel pauses the
 * game through ApplyTimeType(true), and hiding it calls ApplyTimeType(false) to undo that.
 */
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.Localization;
using Assets.Script.Manager;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// World overview: temperature and game phase, surviving cities, population, carbon capture
    /// research and dark-force points, then one row per region (name, carbon, awareness, a mark
    /// when destroyed). The game pauses while it is open.
    /// </summary>
    public class Panel_Overview : UIPanelBase
    {
        public Text temperatureText;
        public Text phaseText;
        public Text cityText;
        public Text populationText;
        public Text researchText;
        public Text dfpText;

        /// <summary>
        /// Row n is region n + 1; each has the Texts "Name", "Carbon" and "Awareness" and the
        /// object "Destroyed".
        /// </summary>
        public List<Transform> regionRows;

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.InGame_Overview;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.StopGame;
        }

        public override void OnShowPanel()
        {
            ApplyTimeType(true);

            WorldManager world = WorldManager.Instance;
            temperatureText.text = string.Format("{0:0.0}°C", world.WorldTemperature);
            // The phase is shown as the enum's numeric value, not as a localized name.
            phaseText.text = ((int)world.CurrentGamePhase).ToString();
            cityText.text = world.GetAliveCityCount() + " / " + world.GetTotalCityCount();
            populationText.text = world.WorldPopulation.ToString();
            // Research points are divided by their maximum, scaled to a percentage and rounded.
            researchText.text = Mathf.RoundToInt(world.BioCCSResearchPoints / world.MaxBioCCSResearchPoints * 100f) + "%";
            dfpText.text = Mathf.FloorToInt(DarkForceManager.Instance.DarkForcePoints).ToString();

            for (int i = 0; i < regionRows.Count; i++)
            {
                Region region;
                // Row i looks up region id i + 1, so row 0 shows region 1. A region missing from
                // the dictionary hides its row, and the continue skips the lookups that would need
                // that region.
                bool exists = world.GetRegionDictionary().TryGetValue(i + 1, out region);
                regionRows[i].gameObject.SetActive(exists);
                if (!exists)
                {
                    continue;
                }
                // The name comes from the static region table under the same id, then passes
                // through localization.
                regionRows[i].Find("Name").GetComponent<Text>().text = LocalizationManager.Instance.GetText(Singleton<StaticDataManager>.Instance.Get<RegionTableStatic>(i + 1).LocName);
                regionRows[i].Find("Carbon").GetComponent<Text>().text = Mathf.RoundToInt(region.GetRegionPollutionPoints()).ToString();
                // Awareness is a fraction scaled to a percentage, for example 0.456 shows as 46%.
                regionRows[i].Find("Awareness").GetComponent<Text>().text = Mathf.RoundToInt(region.GetAwarenessStatsForHUD() * 100f) + "%";
                // The mark is set on every show, so a row that was marked earlier is cleared when
                // its region is no longer destroyed.
                regionRows[i].Find("Destroyed").gameObject.SetActive(region.GetRegionDestroyed());
            }
        }

        public override void OnHidePanel()
        {
            ApplyTimeType(false);
        }

        public void OnClickClose()
        {
            SoundManager.PlaySFX("ui_close");
            UIManager.Instance.ShowPanel(GetPanelType(), false);
        }
    }
}
