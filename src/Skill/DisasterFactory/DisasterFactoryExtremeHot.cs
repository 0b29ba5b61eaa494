/*
 * Creates extreme-heat disasters by spawning the matching pooled object and passing its
 * DisasterBase to the shared OnInitCreation setup.
 */
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Skill.DisasterFactory
{
    public class DisasterFactoryExtremeHot : AbstractDisasterFactory
    {
        public override DisasterBase OnCreateDisaster(int stage, Vector3 pos, Vector3 dir)
        {
            EDisasterType type = EDisasterType.EXTREMEHOT;

            // using sim pool
            GameObject goDisaster =
                SimpleObjectPool.Instance.SpawnObject(EPoolObjectType.DISASTER_EXTREMEHOT);
            // A pooled object without a DisasterBase would give null here.
            DisasterBase disaster = goDisaster.GetComponent<DisasterBase>();

            OnInitCreation(type, disaster, stage, pos, dir);
            return disaster;
        }
    }
}
