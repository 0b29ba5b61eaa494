using System.Collections.Generic;
using Assets.Script.Manager;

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
            switch (GetTimeType())
            {
                case UITimeType.StopGame:
                    TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_PAUSE);
                    break;
                case UITimeType.StartGame:
                    TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_START);
                    break;
                case UITimeType.EndGame:
                    TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_END);
                    break;
            }
        }

        public override void OnHidePanel()
        {
            // Play resumes only if nothing else stops time and the game has not ended meanwhile.
            if (GetTimeType() == UITimeType.StopGame && TimeManager.Instance.GetGameState() != TimeManager.EGameState.GAME_END
                && !UIManager.Instance.NeedStopTime())
            {
                TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);
            }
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
