/*
 * Flood sequencing with base triggers plus a flood spread effect. Each queued spread spawns a
 * pooled VFX object, and the effect is registered with the sequence manager under the object's
 * instance id. The base then stores that id on the sequence entry.
 */
using UnityEngine;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Manager;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Utilities;
using Debug = Framework.Debug;

namespace Assets.Script.Skill
{
    #region Flood Class
    public class DisasterSequenceFlood : DisasterSequenceBase
    {        
        public override void TriggerDisasterInCity(DisasterBase disaster, int disasterSequenceId, BlockListStatic blockTable, DisasterSequenceInsideBlockStatic sequenceTable, GlobalTableStatic global)
        {
            base.TriggerDisasterInCity(disaster, disasterSequenceId, blockTable, sequenceTable, global);
        }

        protected override VFXDisasterSpread OnCreateSpreadVFX(Vector3 startPosition, Vector3 endPosition, int leftDelayRound)
        {
            // Every spawn overwrites spreadVFXObj, so it holds only the latest effect.
            spreadVFXObj = SimpleObjectPool.Instance.SpawnObject(EPoolObjectType.DISASTER_SPREAD_FLOOD);
            VFXDisasterSpread vfxSpread = spreadVFXObj.GetComponent<VFXDisasterSpread>();

            if (vfxSpread != null)
            {
                vfxSpread.Initialize(startPosition, endPosition, leftDelayRound, 0f);
                DisasterSequenceManager.Instance.InsertSpreadVFX(spreadVFXObj.GetInstanceID(), vfxSpread);
            }
            return vfxSpread;
        }
    }
    #endregion

}
