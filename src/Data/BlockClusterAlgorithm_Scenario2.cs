using Assets.Script.Manager;

namespace Assets.Script.Data
{
    /// <summary>
    /// Scenario 2 is about warming the planet anywhere: every block whose landscape is still
    /// intact glows, key block or not.
    /// </summary>
    public class BlockClusterAlgorithm_Scenario2 : BlockClusterAlgorithm
    {
        public override bool ShouldBlockHighlight(int blockId)
        {
            Block block;
            return WorldManager.Instance.GetBlockDictionary().TryGetValue(blockId, out block) && !block.IsLandscapeChanged();
        }
    }
}
