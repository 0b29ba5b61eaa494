namespace Assets.Script.Skill
{
    #region WildFire Class
    /// <summary>
    /// Uses every base spread rule unchanged: the tables carry a fire over forest and crops, and
    /// the base creation counts every fire started.
    /// </summary>
    public class DisasterSequenceWildFire : DisasterSequenceBase
    {

    }
    #endregion
}
