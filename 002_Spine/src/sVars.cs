/*
 * Enumerates state variables, from none up to a closing ubound member.
 */
using UnityEngine;

// state variables
public enum sVars {
	none,
	can_attack,
	attack_speed,
	can_move,
	move_speed,
	health_loss,
	received_damage,
	inflicted_damage,
	fear,
	ubound
}
