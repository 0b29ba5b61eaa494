/*
 * Win and loss rules for a scenario driven by dark force points. The game is won once
 * DarkForceManager's points reach WinDarkForcePoints, and lost either under the base rules or when
 * every region is destroyed; LoseBecauseDestroyCity records which loss applied, so the result text
 * can be chosen.
 */
using UnityEngine;
using Assets.Script.Data;
using Assets.Script.Localization;
using Assets.Script.SaveLoad;
using Assets.Script.Manager.General;

namespace Assets.Script.Manager
{
    public class WinLoseManager_Scenario5 : WinLoseManager
    {
        [SerializeField]
        public int WinDarkForcePoints = 5000;
        public bool LoseBecauseDestroyCity;

        public override int GetDFP()
        {
            return WinDarkForcePoints;
        }

        public override string GetWinLoseDescription()
        {
            string description = string.Empty;
            if (IsWin == true)
            {
                description = LocalizationManager.Instance.GetText("LOC_ResultPage_Content_Win_Scenario4");
            }
            else
            {
                // The flag is set only by _CheckLose, so it reflects the most recent loss check.
                if (LoseBecauseDestroyCity)
                {
                    description = LocalizationManager.Instance.GetText("LOC_ResultPage_Content_Lose_Scenario4_2");
                }
                else
                {
                    description = LocalizationManager.Instance.GetText("LOC_ResultPage_Content_Lose_Scenario4_1");
                }
            }

            return description;
        }

        protected override bool _CheckLose()
        {
            if(base._CheckLose())
            {
                LoseBecauseDestroyCity = false;
                return true;
            }
            else
            {
                // Starts true and turns false at the first region still standing; with no regions
                // at all the loop never runs and the check reports a loss.
                bool flag = true;
                foreach (Region value in WorldManager.Instance.GetRegionDictionary().Values)
                {
                    if (!value.GetRegionDestroyed())
                    {
                        flag = false;
                        break;
                    }
                }
                if (flag)
                {
                    LoseBecauseDestroyCity = true;
                }
                return flag;
            }

        }
        protected override bool _CheckWin()
        { 
            // The comparison is inclusive: reaching exactly the threshold already wins.
            if(DarkForceManager.Instance.DarkForcePoints >= WinDarkForcePoints)
            {
                return true;
            }

            return false;
        }
    }
}
