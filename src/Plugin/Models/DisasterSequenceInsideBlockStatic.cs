namespace Assets.Script.Plugin.Models
{
    /// <summary>
    /// Follow-on disasters inside a struck block, keyed by disaster type id: per landscape of the
    /// block, the disaster type id it turns into (0 none), with the same columns as the spread table.
    /// </summary>
    public class DisasterSequenceInsideBlockStatic : DisasterSequenceStatic
    {
    }
}
