/*
 * Creates drought disasters from the object pool, renames each spawned object, and runs the shared
 * OnInitCreation setup with the DROUGHT type.
 */
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Skill.DisasterFactory
{
    public class DisasterFactoryDrought : AbstractDisasterFactory
    {
        public override DisasterBase OnCreateDisaster(int stage, Vector3 pos, Vector3 dir)
        {
            EDisasterType type = EDisasterType.DROUGHT;

            // using sim pool
            GameObject goDisaster = SimpleObjectPool.Instance.SpawnObject(EPoolObjectType.DISASTER_DROUGHT);
            // The name becomes the enum name and instance ID, e.g. "DROUGHT-12345", which tells
            // pooled instances apart.
            goDisaster.name = string.Format("{0}-{1}", type, goDisaster.GetInstanceID());
            DisasterBase disaster = goDisaster.GetComponent<DisasterBase>();

            this.OnInitCreation(type, disaster, stage, pos, dir);
            return disaster;
        }
    }
}
