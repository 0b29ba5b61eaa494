/*
 * Limits tsunami spread to coastal target blocks and leaves every other rule to the base
 * availability check.
 */
using Assets.Script.Data;

namespace Assets.Script.Skill
{
    #region Tsunami Class
    public class DisasterSequenceTsunami : DisasterSequenceBase
    {
        /// <summary>
        /// A wave only reaches blocks on the coast.
        /// </summary>
        public override bool IsBlockAvailableForDisaster(Block sourceBlock, Block targetBlock, EDisasterType disasterType, int uniqueId)
        {
            // The && short-circuits, so an inland target is refused without running the base
            // check.
            return targetBlock.IsBlockCoastal() && base.IsBlockAvailableForDisaster(sourceBlock, targetBlock, disasterType, uniqueId);
        }
    }
    #endregion
}
