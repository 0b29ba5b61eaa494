/*
 * Creates debris-flow disasters by spawning the pooled object and running the shared
 * OnInitCreation setup with the DEBRISFLOW type.
 */
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Skill.DisasterFactory
{
    public class DisasterFactoryDebrisFlow : AbstractDisasterFactory
    {
        public override DisasterBase OnCreateDisaster(int stage, Vector3 pos, Vector3 dir)
        {
            EDisasterType type = EDisasterType.DEBRISFLOW;

            // using sim pool
            GameObject goDisaster = SimpleObjectPool.Instance.SpawnObject(EPoolObjectType.DISASTER_DEBRISFLOW);
            // The pooled prefab must carry a DisasterBase, or OnInitCreation receives null.
            DisasterBase disaster = goDisaster.GetComponent<DisasterBase>();

            this.OnInitCreation(type, disaster, stage, pos, dir);
            return disaster;
        }
    }
}
