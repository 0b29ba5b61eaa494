/*
 * Creates riot disasters by taking the riot object from the pool and passing its DisasterBase to
 * the shared OnInitCreation setup under the RIOT type.
 */
using Assets.Script.Utilities;
using UnityEngine;


namespace Assets.Script.Skill.DisasterFactory
{
    public class DisasterFactoryRiot : AbstractDisasterFactory
    {
        public override DisasterBase OnCreateDisaster(int stage, Vector3 pos, Vector3 dir)
        {
            EDisasterType type = EDisasterType.RIOT;

            // using sim pool
            GameObject goDisaster =
                SimpleObjectPool.Instance.SpawnObject(EPoolObjectType.DISASTER_RIOT);

            // Null here if the prefab lacks a DisasterBase.
            DisasterBase disaster = goDisaster.GetComponent<DisasterBase>();


            this.OnInitCreation(type, disaster, stage, pos, dir);
            return disaster;
        }

    }
}
