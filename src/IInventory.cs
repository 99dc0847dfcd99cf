/// <summary>
/// Holder of R_Items.
/// </summary>
public interface IInventory {
	bool CanEquipItem(R_Item item);
	void EquipItem(R_Item item);
	void UnequipItem(R_Item item);
}
