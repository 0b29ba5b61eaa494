/// <summary>
/// Effects of the empower skills of the skill map.
/// </summary>
public class EmpowerCollectionConfig : ConfigTable<EmpowerCollectionConfig, EmpowerCollectionItem>
{
    protected override string DefaultCsvPath
    {
        get { return "Config/EmpowerCollection.csv"; }
    }
}
