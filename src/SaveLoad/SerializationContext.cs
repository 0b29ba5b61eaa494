namespace Assets.Script.SaveLoad
{
    /// <summary>
    /// Passed along every Serialize and Deserialize call of one save or load.
    /// </summary>
    public class SerializationContext
    {
    }
}
