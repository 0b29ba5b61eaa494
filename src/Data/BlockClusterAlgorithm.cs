/*
 * Decides which blocks glow and groups a set of block ids into clusters of neighbouring blocks
 * with the same landscape type, reading blocks from WorldManager's block dictionary.
 */
using System.Collections.Generic;
using Assets.Script.Manager;

namespace Assets.Script.Data
{
    /// <summary>
    /// Picks the blocks that glow as disaster targets and groups blocks into clusters: per main
    /// landscape type, the blocks joined to each other through neighbours.
    /// </summary>
    public class BlockClusterAlgorithm
    {
        /// <summary>
        /// Key blocks whose landscape is still intact.
        /// </summary>
        public virtual bool ShouldBlockHighlight(int blockId)
        {
            Block block;
            return WorldManager.Instance.GetBlockDictionary().TryGetValue(blockId, out block)
                && block.BlockTable.IsKeyblock > 0 && !block.IsLandscapeChanged();
        }

        public Dictionary<ELandscapeType, List<List<int>>> DoCluster(List<int> insertBlock)
        {
            Dictionary<ELandscapeType, List<List<int>>> clusters = new Dictionary<ELandscapeType, List<List<int>>>();
            Dictionary<int, Block> blocks = WorldManager.Instance.GetBlockDictionary();
            // Ids not yet clustered; a repeated or already absorbed id fails Remove below and is
            // skipped.
            HashSet<int> left = new HashSet<int>(insertBlock);
            foreach (int first in insertBlock)
            {
                if (!left.Remove(first))
                    continue;
                // Each id in insertBlock must be a key of the block dictionary, or this indexer
                // throws.
                ELandscapeType type = blocks[first].GetBlockLandscapeType();
                List<int> cluster = new List<int> { first };
                // The list grows while it is read, so the loop keeps walking new blocks;
                // neighbours outside insertBlock are never added.
                for (int i = 0; i < cluster.Count; i++)
                {
                    foreach (int next in blocks[cluster[i]].GetNeighbourBlockIdList())
                    {
                        if (left.Contains(next) && blocks[next].GetBlockLandscapeType() == type)
                        {
                            left.Remove(next);
                            cluster.Add(next);
                        }
                    }
                }
                // For ids [1, 2, 3], where 1 and 2 are neighbouring type A and 3 is type B, this
                // gives A: [[1, 2]] and B: [[3]].
                if (!clusters.ContainsKey(type))
                    clusters.Add(type, new List<List<int>>());
                clusters[type].Add(cluster);
            }
            return clusters;
        }
    }
}
