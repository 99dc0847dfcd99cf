public enum EquipmentType {
	Crossbow,
	Armor,
	Cape,
	Feather
}
