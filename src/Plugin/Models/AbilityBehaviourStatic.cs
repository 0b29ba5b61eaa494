
/*
 * Holds the values of one ability behaviour as auto-properties on FEBaseStaticModel. The class has
 * no logic, so filling and using the values happens outside it.
 */
namespace Assets.Script.Plugin.Models
{
    public class AbilityBehaviourStatic : FEBaseStaticModel
    {
        public int DisasterID { get; set; }

        public int BelongRegion { get; set; }

        public string LocName { get; set; }

        public int CharacterType { get; set; }

        public string BehaviourType { get; set; }

        public int Level { get; set; }

        public string LocExplain { get; set; }

        public string LocDescription { get; set; }

        public int UiPosition { get; set; }

        /// <summary>
        /// The two prerequisite ability ids are kept as separate numbered properties, not a
        /// collection.
        /// </summary>
        public int PreRequestAbilityId01 { get; set; }

        public int PreRequestAbilityId02 { get; set; }

        public int Cost { get; set; }

        public float PollutionIncrease { get; set; }

        public int Icon { get; set; }

        public float SpreadBetweenRegion { get; set; }
    }
}
