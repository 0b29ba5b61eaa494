/*
 * Creates hurricane disasters by spawning the pooled hurricane object and passing its DisasterBase
 * to the shared OnInitCreation setup with the HURRICANE type.
 */
using Assets.Script.Manager;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Skill.DisasterFactory
{
    public class DisasterFactoryHurricane : AbstractDisasterFactory
    {
        public override DisasterBase OnCreateDisaster(int stage, Vector3 pos, Vector3 dir)
        {
            EDisasterType type = EDisasterType.HURRICANE;

            // using sim pool
            GameObject goDisaster = SimpleObjectPool.Instance.SpawnObject(EPoolObjectType.DISASTER_HURRICANE);
            // GetComponent yields null if the prefab lacks a DisasterBase.
            DisasterBase disaster = goDisaster.GetComponent<DisasterBase>();

            this.OnInitCreation(type, disaster, stage, pos, dir);
            return disaster;
        }
    }
}
