/// <summary>
/// The kinds of equipment a player wears.
/// </summary>
public enum EquipmentType {
	Crossbow,
	Armor,
	Cape,
	Feather
}
