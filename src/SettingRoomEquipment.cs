/// <summary>
/// Ids of the crossbow and armor chosen in the setting room.
/// </summary>
public struct SettingRoomEquipment {
	public int crossbowId;
	public int armorId;
}
