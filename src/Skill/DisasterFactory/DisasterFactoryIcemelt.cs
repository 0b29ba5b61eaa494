/*
 * Creates ice-melt disasters from the pool and initialises them through the shared OnInitCreation
 * setup.
 */
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Skill.DisasterFactory
{
    public class DisasterFactoryIcemelt : AbstractDisasterFactory
    {
        public override DisasterBase OnCreateDisaster(int stage, Vector3 pos, Vector3 dir)
        {
            // The type passed on is SEALEVELRISING while the pool key is DISASTER_ICEMELT, so
            // lifetime and table lookups use the sea-level-rising entries.
            EDisasterType type = EDisasterType.SEALEVELRISING;

            // using sim pool
            GameObject goDisaster = SimpleObjectPool.Instance.SpawnObject(EPoolObjectType.DISASTER_ICEMELT);
            DisasterBase disaster = goDisaster.GetComponent<DisasterBase>();

            this.OnInitCreation(type, disaster, stage, pos, dir);
            return disaster;
        }
    }
}
