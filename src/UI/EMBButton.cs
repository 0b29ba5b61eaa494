namespace Assets.Script.UI
{
    /// <summary>
    /// A message box's buttons. DEFAULT, OK and YES_NO_INPUT choose the set a box offers
    /// (OK and CANCEL; OK alone; NOW and NOTNOW); OK, CANCEL, NOW and NOTNOW name the button
    /// clicked.
    /// </summary>
    public enum EMBButton
    {
        DEFAULT,
        OK,
        CANCEL,
        YES_NO_INPUT,
        NOW,
        NOTNOW,
    }
}
