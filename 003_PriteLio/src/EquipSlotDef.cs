/// <summary>
/// Holds a slot index, an sItemType, and an isFree flag that starts true.
/// </summary>
public class EquipSlotDef
{
    public int index;
    public InventoryManagerScript.sItemType sItemType;
    public bool isFree = true;
}
