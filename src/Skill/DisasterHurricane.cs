/*
 * Hurricane disaster component that limits its area to the single map block beneath it.
 * ScanAffected casts a ray toward the planet centre and passes the hit block to
 * CheckAffectedBlock. That method triggers the block's disaster sequence once per block, registers
 * this disaster's UniqueId on the block's city, and fades the disaster when that city is
 * destroyed. Update runs zoom steps while unpaused.
 */
using Assets.Script.GamePlay.Visual;
using Assets.Script.Manager;
using System.Collections.Generic;
using Assets.Script.Plugin.Utilities;
using System.Linq;
using UnityEngine;
using Assets.Script.Utilities;
using Assets.Script.Data;

namespace Assets.Script.Skill
{
    public class DisasterHurricane : DisasterBase
    {
        public DisasterHurricane()
            : base()
        {
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        protected override void ScanAffected(float radius)
        {
            // The map is rebuilt on every scan, so it holds at most the current block's city.
            _affectedSourceMap.Clear();

            Vector3 pos = this.transform.position;
            Vector3 planetCenter = WorldManager.Instance.m_planetEarth.position;
            Vector3 dir = (pos - planetCenter).normalized;
            // Move the ray start along the same direction to 63.71 * 1.5 = 95.565 units from the
            // planet centre, whatever the hurricane's own height.
            pos = planetCenter + dir * 63.71f * 1.5f;

            Ray ray = new Ray(pos, -dir);

            RaycastHit hitInfo;
            // Only MapRegion-layer colliders count, with no length limit; a miss leaves the
            // affected map empty for this scan.
            if (UnityEngine.Physics.Raycast(ray, out hitInfo, Mathf.Infinity, 1 << LayerMask.NameToLayer("MapRegion")))
            {
                var block = hitInfo.transform.GetComponent<Block>();

                if (block != null)
                {
                    CheckAffectedBlock(block);

                    // Only the block's own city is recorded, keyed by regionId, in a one-element
                    // list.
                    if (block.IsThereCityOnBlock())
                    {
                        var mainNode = WorldManager.Instance.GetSourceNode(block.GetCityIdOnBlock());
                        _affectedSourceMap.Add(
                            block.regionId, new List<SourceNode>() { mainNode }
                        );
                    }
                }
            }
        }

        public override void CheckAffectedBlock(Block block)
        {
            // _affectedBlockIds makes the sequence trigger once per block; later scans of the same
            // block skip it but still run the city checks below.
            if (!_affectedBlockIds.Contains(block.blockId))
            {
                _affectedBlockIds.Add(block.blockId);

                DisasterSequenceManager.Instance.TriggerDisasterSequence(block, this, block.transform.position);
            }

            // add ui import info into affected source,
            // focus only on the single main city
            var source = WorldManager.Instance.GetSourceNode(block.GetCityIdOnBlock());
            // A null source skips all city bookkeeping.
            if (source != null)
            {
                // For a destroyed city, the id is dropped and the disaster faded, but only while
                // DisasterManager still lists it as active.
                if (source.GetIsDestroyed())
                {
                    if (DisasterManager.Instance.activeDisasterList.Contains(this))
                    {
                        if (source.CityDisasterList.Contains(UniqueId))
                        {
                            source.CityDisasterList.Remove(UniqueId);
                        }

                        FadeDisaster();
                    }
                }
                else if (!source.CityDisasterList.Contains(UniqueId))
                {
                    source.CityDisasterList.Add(UniqueId);
                }
            }
        }

        public void Update()
        {
            if (TimeManager.Instance.GetGameState() == TimeManager.EGameState.GAME_PAUSE)
                return;

            if (this._isZoomIn)
            {
                this.OnZoomIn();
            }
            else if (this._isZoomOut)
            {
                this.OnZoomOut();
            }
        }
    }
}
