using Assets.Script.Manager;
using Assets.Script.Manager.General;
using UnityEngine;

namespace Assets.Script.Data
{
    /// <summary>
    /// Adds the world's parts to the objects of the Earth model, choosing the region class of the
    /// current scenario.
    /// </summary>
    public static class WorldManagerFactor
    {
        public static Region CreateRegion(GameObject gameObject)
        {
            switch (ScenarioManager.Instance.CurrentScenarioType)
            {
                case EScenarioType.SCENARIO4:
                    return gameObject.AddComponent<Region_Scenario4>();
                case EScenarioType.SCENARIO5:
                    return gameObject.AddComponent<Region_Scenario5>();
                default:
                    return gameObject.AddComponent<Region>();
            }
        }

        public static SourceNode CreateSourceNode(GameObject gameObject)
        {
            return gameObject.AddComponent<SourceNode>();
        }

        public static DamageNode CreateDamageNode(GameObject gameObject)
        {
            return gameObject.AddComponent<DamageNode>();
        }
    }
}
