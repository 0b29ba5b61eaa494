namespace Assets.Script.Manager
{
    /// <summary>
    /// Kind of a message box, which gives its title.
    /// </summary>
    public enum EMBType
    {
        WARNING,
    }
}
