using System.Collections.Generic;

namespace Assets.Script.UI
{
    /// <summary>
    /// Scenario 6 choice of the place to explore: ExploreManager.StartExplore fills one option
    /// row per place of the region; Explore_&lt;n&gt; explores the n-th row. The game pauses while
    /// the choice is open.
    /// </summary>
    public class Panel_ExploreSelect : UIPanelBase
    {
        public List<ExploreSelectOption> options;

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.ExploreSelect;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.StopGame;
        }

        public override void OnShowPanel()
        {
            ApplyTimeType(true);
        }

        public override void OnHidePanel()
        {
            ApplyTimeType(false);
        }

        public void OnClickExplore(int index)
        {
            SoundManager.PlaySFX("ui_general_click");
            options[index].OnClick();
        }

        public void OnClickClose()
        {
            SoundManager.PlaySFX("ui_close");
            UIManager.Instance.ShowPanel(GetPanelType(), false);
        }
    }
}
