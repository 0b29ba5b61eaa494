/*
 * Creates famine disasters by taking the famine object from the pool and passing its DisasterBase
 * to the shared OnInitCreation setup.
 */
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Skill.DisasterFactory
{
    public class DisasterFactoryFamine : AbstractDisasterFactory
    {
        public override DisasterBase OnCreateDisaster(int stage, Vector3 pos, Vector3 dir)
        {
            EDisasterType type = EDisasterType.FAMINE;

            // using sim pool
            GameObject goDisaster =
                SimpleObjectPool.Instance.SpawnObject(EPoolObjectType.DISASTER_FAMINE);
            // The prefab must carry a DisasterBase component.
            DisasterBase disaster = goDisaster.GetComponent<DisasterBase>();

            OnInitCreation(type, disaster, stage, pos, dir);
            return disaster;
        }
    }
}
