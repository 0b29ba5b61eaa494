namespace Assets.Script.Skill
{
    #region SeaLevelRising Class
    /// <summary>
    /// Uses every base spread rule unchanged: the tables carry the melt from ice block to ice
    /// block.
    /// </summary>
    public class DisasterSequenceSeaLevelRising : DisasterSequenceBase
    {

    }
    #endregion
}
