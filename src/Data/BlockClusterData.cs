/*
 * Groups blocks into clusters by handing a list of block ids to a BlockClusterAlgorithm and
 * keeping the result, a map from landscape type to lists of block-id clusters. The constructor
 * runs Initialize, which creates the algorithm through a virtual hook so that subclasses can
 * supply another one. GetCurrentBlockCluster picks its input either by asking the algorithm which
 * blocks should highlight or by taking the blocks already highlighted.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Plugin;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;

using Assets.Script.Manager;
using Assets.Script.Utilities;
namespace Assets.Script.Data
{
    public class BlockClusterData
    {
        protected Dictionary<ELandscapeType, List<List<int>>> m_totalClusterDictionary;           //key == cluster label, value == all blockId in that cluster
        protected Dictionary<ELandscapeType, List<List<int>>> m_currentClusterDictionary;         //key == cluster label, value == all blockId in that cluster

        public BlockClusterAlgorithm clusterAlgorithm { get; protected set; }

        public BlockClusterData() {
            Initialize();
        }
        public void Initialize()
        {
            _InitClusterAlgorithm();
            Reset();
        }
        public void Reset()
        {
        }
        /// <summary>
        /// Called from the base constructor, so an override runs before the subclass constructor
        /// body and must not rely on subclass fields set there.
        /// </summary>
        protected virtual void _InitClusterAlgorithm()
        {
            clusterAlgorithm = new BlockClusterAlgorithm();
        }

        public Dictionary<ELandscapeType, List<List<int>>> GetCurrentBlockCluster(bool isHighlight)
        {

            GamePhase currentGamePhase = WorldManager.Instance.CurrentGamePhase;
            List<int> insertBlock = new List<int>();
            foreach (Block block in WorldManager.Instance.GetBlockDictionary().Values)
            {
                if (isHighlight)
                {
                    if (clusterAlgorithm.ShouldBlockHighlight(block.blockId))
                    {
                        insertBlock.Add(block.blockId);
                    }
                }
                else
                {
                    if (block.IsHighlighted)
                    {
                        insertBlock.Add(block.blockId);
                    }
                }
            }
            // The result replaces the previous current clusters and is returned directly.
            m_currentClusterDictionary = clusterAlgorithm.DoCluster(insertBlock);
            return m_currentClusterDictionary;
        }

        private void _InitTotalBlockCluster()
        {
            List<int> insertBlock = new List<int>();
            foreach (Block block in WorldManager.Instance.GetBlockDictionary().Values)
            {
                BlockListStatic landscapeBlockInfoTable = Singleton<StaticDataManager>.Instance.Get<BlockListStatic>(block.blockId);
                // Only key blocks (IsKeyblock above 0) enter the total cluster set.
                if (landscapeBlockInfoTable.IsKeyblock > 0)
                {
                    insertBlock.Add(block.blockId);
                }
            }

            m_totalClusterDictionary = clusterAlgorithm.DoCluster(insertBlock);
        }
    }
}
