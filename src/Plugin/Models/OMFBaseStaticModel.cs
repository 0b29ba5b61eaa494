namespace Assets.Script.Plugin.Models
{
    /// <summary>
    /// A row of a static table, kept in the static data store under its Id (the ID column).
    /// </summary>
    public class OMFBaseStaticModel
    {
        public int Id { get; set; }
    }
}
