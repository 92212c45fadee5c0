/// <summary>
/// Power-up indices, as used by qtyPowerups and the power-up buttons.
/// </summary>
public enum Powerup {
	AIM,
	SHIELD,
	FREEZE,
	MAGIC
}
