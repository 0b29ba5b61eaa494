namespace Assets.Script.Skill
{
    #region Sandstorm Class
    /// <summary>
    /// Uses every base spread rule unchanged: the tables carry a sandstorm over desert and barren
    /// land.
    /// </summary>
    public class DisasterSequenceSandstorm : DisasterSequenceBase
    {

    }
    #endregion
}
