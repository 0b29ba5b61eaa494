/*
 * Debris flow sequencing that behaves exactly like the base. Its one override forwards straight to
 * the base city trigger, so any change in behaviour belongs in DisasterSequenceBase.
 */
using UnityEngine;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Manager;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Utilities;

namespace Assets.Script.Skill
{
    #region DebrisFlow Class
    public class DisasterSequenceDebrisFlow : DisasterSequenceBase
    {
		public override void TriggerDisasterInCity(DisasterBase disaster, int disasterSequenceId, BlockListStatic blockTable, DisasterSequenceInsideBlockStatic sequenceTable, GlobalTableStatic global)
        {
            base.TriggerDisasterInCity(disaster, disasterSequenceId, blockTable, sequenceTable, global);
        }
    }
    #endregion
}
