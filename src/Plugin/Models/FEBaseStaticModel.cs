namespace Assets.Script.Plugin.Models
{
    /// <summary>
    /// Base of the game's table models.
    /// </summary>
    public class FEBaseStaticModel : OMFBaseStaticModel
    {
    }
}
