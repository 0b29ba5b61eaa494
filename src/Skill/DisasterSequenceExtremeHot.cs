/*
 * Extreme heat sequencing that uses DisasterSequenceBase unchanged for every step.
 */
using Assets.Script.Manager;

namespace Assets.Script.Skill
{
    #region ExtremeHot Class
    public class DisasterSequenceExtremeHot : DisasterSequenceBase
    {
        
    }
    #endregion
}
