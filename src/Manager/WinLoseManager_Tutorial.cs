/*
 * Tutorial win rule: the game is won as soon as any unlocked region is destroyed.
 */
using Assets.Script.Data;
using Assets.Script.Manager;
using Assets.Script.Manager.General;

namespace Assets.Script.Manager
{
    public class WinLoseManager_Tutorial : WinLoseManager
    {
        protected override bool _CheckWin()
        {
            bool flag = false;

            // With no unlocked regions the loop never runs and there is no win; an unlocked id
            // that is missing from the region dictionary makes the indexer throw
            // KeyNotFoundException.
            for (int i = 0; i < WorldManager.Instance.unlockRegions.Count; i++)
            {
                //测试条件，主目标是毁灭地表的某个区域
                var regionId = WorldManager.Instance.unlockRegions[i];
                Region region = WorldManager.Instance.GetRegionDictionary()[regionId];
                if (region.GetRegionDestroyed() == true)
                {
                    flag = true;
                    break;
                }
            }
            return flag;

        }
    }
}
