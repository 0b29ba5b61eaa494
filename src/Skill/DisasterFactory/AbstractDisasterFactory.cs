/*
 * Base for disaster factories. A subclass spawns a pooled object and hands its DisasterBase to
 * OnInitCreation, which parents and orients it, sets its lifetime and spread delay, constructs it
 * and records it by instance ID. Stopping goes through each disaster's OnStop, either singly or
 * for every recorded disaster.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Manager;
using Assets.Script.Utilities;
using Assets.Script.Data;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Models;

namespace Assets.Script.Skill.DisasterFactory
{
    public abstract class AbstractDisasterFactory
    {
        /// <summary>
        /// Disasters created through this factory, keyed by Unity instance ID; entries are added in
        /// OnInitCreation.
        /// </summary>
        public IDictionary<int, DisasterBase> createdDisasterDic = new Dictionary<int, DisasterBase>();

        /// <summary>
        /// The default returns null; concrete factories override this to spawn and initialise their
        /// own type.
        /// </summary>
        public virtual DisasterBase OnCreateDisaster(int stage, Vector3 pos, Vector3 dir)
        {
            return null;
        }

        public virtual void OnDestroyDisaster(DisasterBase disaster)
        {
            disaster.OnStop();
        }

        public virtual void OnDestroyAllDisasters()
        {
            // Iterate over a copy, so OnStop can change createdDisasterDic during the loop without
            // breaking the enumeration.
            Dictionary<int, DisasterBase> tempDic = new Dictionary<int, DisasterBase>(this.createdDisasterDic);
            foreach (DisasterBase disaster in tempDic.Values)
            {
                disaster.OnStop();
            }
        }

        public virtual void OnInitCreation(EDisasterType type, DisasterBase disaster, int stage, Vector3 pos, Vector3 dir)
        {
            disaster.transform.parent = DisasterManager.Instance.DisasterRoot;
            disaster.transform.position = pos;
            disaster.transform.localScale = Vector3.one;

            disaster.transform.rotation = Quaternion.identity;
            // Reset the rotation first, then aim the forward axis at GameConstConfig.earthcenter,
            // so the orientation depends on pos alone.
            disaster.transform.LookAt(GameConstConfig.earthcenter);

            disaster.lifeTime = this.GetDisasterLifeTime(type, stage);
            disaster.InitialLifeTime = disaster.lifeTime;
            disaster.createStage = stage;

            // The spread delay row is matched by type and by the world's current game phase, not
            // by the stage argument; e.g. stage 2 created during phase 1 reads the phase-1 row.
            int gamestage = (int)WorldManager.Instance.CurrentGamePhase;
            var infolist = Singleton<StaticDataManager>.Instance.Filter<DisasterTableStatic>(obj =>
                obj.DisasterId == (int)type && obj.DisasterStage == gamestage);

            // With no matching row, SpreadDelay keeps its existing value; with several rows, the
            // first one wins.
            if (infolist.Count > 0)
            {
                disaster.SpreadDelay = infolist[0].SpreadDelay;
            }

            disaster.OnConstruct(type);

            // Add throws ArgumentException if this instance ID is already a key, and by then
            // OnConstruct has already run.
            this.createdDisasterDic.Add(disaster.GetInstanceID(), disaster);
        }

        /// <summary>
        /// Virtual hook; the default takes the lifetime from DisasterManager for this type and
        /// stage.
        /// </summary>
        public virtual int GetDisasterLifeTime(EDisasterType type, int stage)
        {
            int lifetime = DisasterManager.Instance.GetDisasterLifeTime(type, stage);

            return lifetime;
        }
    }
}
