/*
 * Creates hot-air disasters by spawning the pooled object and passing its DisasterBase to the
 * shared OnInitCreation setup under the HOTAIR type.
 */
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Skill.DisasterFactory
{
    public class DisasterFactoryHotAir : AbstractDisasterFactory
    {
        public override DisasterBase OnCreateDisaster(int stage, Vector3 pos, Vector3 dir)
        {
            EDisasterType type = EDisasterType.HOTAIR;

            // using sim pool
            GameObject goDisaster = SimpleObjectPool.Instance.SpawnObject(EPoolObjectType.DISASTER_HOTAIR);
            // The pooled prefab must carry a DisasterBase.
            DisasterBase disaster = goDisaster.GetComponent<DisasterBase>();

            this.OnInitCreation(type, disaster, stage, pos, dir);
            return disaster;
        }
    }
}
