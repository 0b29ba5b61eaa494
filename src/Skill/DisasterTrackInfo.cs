using System.Collections.Generic;

namespace Assets.Script.Skill
{
    /// <summary>
    /// The tracks a storm raised over one sea block can take: per start block (a StartPoint_ of
    /// the globe), the possible block-id paths from it inland.
    /// </summary>
    public class DisasterTrackInfo
    {
        public Dictionary<int, List<List<int>>> trackBlockIds = new Dictionary<int, List<List<int>>>();
        /// <summary>
        /// Periods the storm needs to reach the nearest start block from the sea block.
        /// </summary>
        public int TravelTime;
    }
}
