/*
 * Hurricane creation that skips the base once-per-block check and the past-disaster record. It
 * then moves the new disaster from endPosition along destPositionList through its controller.
 */
using UnityEngine;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Manager;

namespace Assets.Script.Skill
{
    #region Hurricane Class
    public class DisasterSequenceHurricane : DisasterSequenceBase
    {
        public override DisasterBase OnCreateSequenceDisaster(SequenceData data)
        {
            DisasterBase disaster = null;

            disaster = DisasterManager.Instance.CreateDisaster(data.disasterType, data.endPosition, data.spreadRange, data.spreadReduce
                        , data.disasterSequenceId, data.disasterUniqueId, data.blockId, data.scaleIncreaseOnSpread, data.damageIncreaseOnSpread);
            // The path comes entirely from the entry's destPositionList.
            disaster.GetDisasterController().Move(disaster, data.endPosition, data.destPositionList);

            return disaster;
        }
    }
    #endregion
}
