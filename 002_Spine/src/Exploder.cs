/*
 * When explode runs, spawns the named effect here, deals radius damage and knockback to the player
 * and enemy layers, then despawns the Enemy component on this object.
 */
using UnityEngine;

public class Exploder : MonoBehaviour {
	public string explosion_effect;
	public int explosion_radius;
	public int explosion_damage;
	public int explosion_knockback;

	void explode() {

		Utility.create_new_effect(Definitions.effect(explosion_effect), transform.position);
		Utility.ExecuteDamageRadius(
			new Vector2(transform.position.x, transform.position.y),
			explosion_damage,
			explosion_radius,
			PlayerController.LAYER | Enemy.LAYER,
			0.4f,
			100,
			explosion_knockback
		);
		GetComponent<Enemy>().despawn();
	}
}
