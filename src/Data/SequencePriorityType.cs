namespace Assets.Script.Data
{
    /// <summary>
    /// How urgently a queued news item or sequence step is shown: MUST_SHOW ones are shown even
    /// when others wait.
    /// </summary>
    public enum SequencePriorityType
    {
        NORMAL,
        MUST_SHOW,
    }
}
