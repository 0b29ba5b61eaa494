
/*
 * Holds the values of one ability influence as auto-properties on FEBaseStaticModel: cost, region,
 * speeds, currency values and six numbered category slots. The class has no logic.
 */
namespace Assets.Script.Plugin.Models
{
    public class AbilityInfluenceStatic : FEBaseStaticModel
    {
        public int Cost { get; set; }

        public int BelongRegion { get; set; }

        public string BehaviourType { get; set; }

        public float InsideSpeed { get; set; }

        public float LinkSpeed { get; set; }

        public float InsideAdd { get; set;}

        public float LinkAdd { get; set; }

        public float DefenseSpeed { get; set; }

        public float CurrencyModifier { get; set; }

        public float ImmediateCurrency { get; set; }

        public int Category01 { get; set; }

        public int Category02 { get; set; }

        public int Category03 { get; set; }

        public int Category04 { get; set; }

        public int Category05 { get; set; }

        public int Category06 { get; set; }

        /// <summary>
        /// Only categories 04 to 06 have a gauge value, and 01 to 03 have none.
        /// </summary>
        public int Category04Gauge { get; set; }

        public int Category05Gauge { get; set; }

        public int Category06Gauge { get; set; }

        public int EconomicCoef { get; set; }

        public int CultureCoef { get; set; }
    }
}
