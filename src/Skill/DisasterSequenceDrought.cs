/*
 * Drought sequencing that inherits every step unchanged from DisasterSequenceBase.
 */
using Assets.Script.Manager;

namespace Assets.Script.Skill
{
    #region Drought Class
    public class DisasterSequenceDrought : DisasterSequenceBase
    {

    }
    #endregion
}
