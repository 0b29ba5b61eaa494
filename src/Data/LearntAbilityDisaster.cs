using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;

namespace Assets.Script.Data
{
    /// <summary>
    /// A disaster ability (scenario 2): it raises the trigger chance of its secondary disaster,
    /// may let it spread inside the region, and slows carbon-capture research.
    /// </summary>
    public class LearntAbilityDisaster : LearntAbility
    {
        public float TriggerChanceUp;
        public float SpreadInRegion;
        public float ReduceCcsProgression;

        public LearntAbilityDisaster(int id) : base(id)
        {
            AbilityCollectionStatic table = Singleton<StaticDataManager>.Instance.Get<AbilityCollectionStatic>(id);
            TriggerChanceUp = table.TriggerChanceUp;
            SpreadInRegion = table.SpreadInRegion;
            ReduceCcsProgression = table.ReduceCcsProgression;
        }
    }
}
