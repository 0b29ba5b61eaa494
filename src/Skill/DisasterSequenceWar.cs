using Assets.Script.Manager;

namespace Assets.Script.Skill
{
    #region War Class
    public class DisasterSequenceWar : DisasterSequenceBase
    {
        /// <summary>
        /// War only spills into linked cities already weak enough to be driven to war.
        /// </summary>
        public override bool GenerateOutCityDisaster(SourceNode city, DisasterBase disaster)
        {
            if (!DisasterManager.Instance.CheckVulnerableHPForWar(city.m_sourceId))
            {
                return false;
            }
            return base.GenerateOutCityDisaster(city, disaster);
        }
    }
    #endregion
}
