/// <summary>
/// What a modifier changes. Status keeps one slot per value from 0 to 9 and indexes it by this
/// enum, so none lies outside that range.
/// </summary>
public enum ModifierType
{
	none = -1,
	can_attack = 0,
	attack_speed,
	can_move,
	move_speed,
	received_damage,
	inflicted_damage,
	fear,
	focus,
	crosshair_layer,
	cash_multiplier
}
