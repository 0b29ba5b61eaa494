/*
 * Outcome rules for a scenario in which losing happens only by giving up: _CheckLose returns
 * IsGiveUp, which other code sets, and _CheckWin succeeds once ObjectiveManager reports that every
 * objective is finished. GetWinLoseDescription picks the win or loss text from the base class
 * IsWin flag.
 */
using Assets.Script.Localization;
using Assets.Script.Manager.General;
using UnityEngine;

namespace Assets.Script.Manager
{
    public class WinLoseManager_Scenario6 : WinLoseManager
    {
        public bool IsGiveUp = false;
        bool isWin = false;
        bool isLose = false;

        protected override bool _CheckLose()
        {
            return IsGiveUp;
        }

        protected override bool _CheckWin()
        {
            return ObjectiveManager.Instance.IsAllObjectiveFinished();
        }

        public override string GetWinLoseDescription()
        {
            string description = string.Empty;
            if (IsWin == true)
            {
                description = LocalizationManager.Instance.GetText("LOC_Scenario6_Resultpage_Win");
            }
            else
            {
                description = LocalizationManager.Instance.GetText("LOC_Scenario6_Resultpage_Losing");
            }

            return description;
        }
    }
}
