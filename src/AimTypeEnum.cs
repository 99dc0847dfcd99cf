/// <summary>
/// Where PowerUpEquip spawns its FX on an attack.
/// </summary>
public enum AimTypeEnum {
	HitPoint,	// the position given with the attack
	Foot		// the target's position
}
