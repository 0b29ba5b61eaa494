namespace Assets.Script.Data
{
    /// <summary>
    /// A talent of the player's dark force. It has no data of its own.
    /// </summary>
    public class Talent
    {
    }
}
