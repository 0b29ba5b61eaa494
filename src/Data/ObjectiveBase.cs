namespace Assets.Script.Data
{
    /// <summary>
    /// An objective of scenario 6, shown on the HUD by the localization key of its text.
    /// </summary>
    public class ObjectiveBase
    {
        public string LocObj { get; set; }
    }
}
