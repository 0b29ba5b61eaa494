/*
 * Changes which action news a Leo appearance adds: in action mode 4 it posts the lab-building item
 * where the base class posts the awareness one, and the other modes match the base class.
 */
using Assets.Script.Data;
using Assets.Script.UI;

namespace Assets.Script.Manager
{
    public class CharacterManager_Scenario4 : CharacterManager
    {
        protected override void AddNewsToHistory()
        {
            AddLeoAppToTopNews();

            switch (WorldManager.Instance.PM_LeoActionMode)
            {
                case 1:
                    AddLeoActionToTopNews(ELocType.LEO_CLEANING_CARBON);
                    break;
                case 2:
                    AddLeoActionToTopNews(ELocType.LEO_RISING_AWARENESS);
                    break;
                case 3:
                    AddLeoActionToTopNews(ELocType.LEO_BUILDING_LAB);
                    break;
                // Only ShowLeo reaches this override; SelectLeoGoto keeps the base mapping.
                case 4:
                    AddLeoActionToTopNews(ELocType.LEO_BUILDING_LAB);
                    break;
            }
        }
    }
}
