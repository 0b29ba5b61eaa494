/// <summary>
/// The empower slots of the disaster-power loadout; the ID is the slot id, from 1.
/// </summary>
public class EmpowerSlotConfig : ConfigTable<EmpowerSlotConfig, EmpowerSlotTableItem>
{
    protected override string DefaultCsvPath
    {
        get { return "Config/EmpowerSlot.csv"; }
    }
}
