/// <summary>
/// The control kinds that IControlsReceiver.ReceiveControl takes, each with an int amount.
/// </summary>
public enum Controls
{
	move_horizontal,
	fire,
	kick,
	change_weapon,
	powerup,
	change_weapon_from_plate
}
