using Assets.Script.Data;
using Assets.Script.Manager;

namespace Assets.Script.Skill
{
    #region Riot Class
    public class DisasterSequenceRiot : DisasterSequenceBase
    {
        /// <summary>
        /// Unrest stays among peoples that share a culture: a linked city in another region is
        /// reached only when the two regions have a culture link.
        /// </summary>
        public override bool GenerateOutCityDisaster(SourceNode city, DisasterBase disaster)
        {
            int fromRegion = disaster.affectBlock.regionId;
            int toRegion = city.GetBelongRegionId();
            if (fromRegion != toRegion && RegionLinkStatic.culture[fromRegion, toRegion] <= 0f)
            {
                return false;
            }
            return base.GenerateOutCityDisaster(city, disaster);
        }
    }
    #endregion
}
