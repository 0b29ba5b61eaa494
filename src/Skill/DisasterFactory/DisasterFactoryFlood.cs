/*
 * Creates flood disasters by spawning the pooled flood object and running the shared
 * OnInitCreation setup with the FLOOD type.
 */
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Skill.DisasterFactory
{
    public class DisasterFactoryFlood : AbstractDisasterFactory
    {
        public override DisasterBase OnCreateDisaster(int stage, Vector3 pos, Vector3 dir)
        {
            EDisasterType type = EDisasterType.FLOOD;

            GameObject goDisaster = SimpleObjectPool.Instance.SpawnObject(EPoolObjectType.DISASTER_FLOOD);
            // Null if the prefab lacks a DisasterBase.
            DisasterBase disaster = goDisaster.GetComponent<DisasterBase>();

            this.OnInitCreation(type, disaster, stage, pos, dir);
            return disaster;
        }
    }
}
