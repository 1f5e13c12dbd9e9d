/*
 * Enemy that sends itself "explode" one second after first gaining the kick_stun modifier, and can
 * fizzle with an effect before despawning.
 */
using UnityEngine;

public class Orb : Enemy {
	
	public string 	fizzle_effect = string.Empty;
	
	private float   time_to_explosion = -1;
	
	public Orb() {
	}
	
	private void fizzle() {
		if (fizzle_effect != string.Empty) {
			Utility.create_new_effect(Definitions.effect(fizzle_effect), transform.position + new Vector3(0, 6, 0), false);	
		}
		Invoke("despawn", 0.5f);
	}
	
	protected override void Update () {
		base.Update();
		if (time_to_explosion >= 0) {
			time_to_explosion -= Time.deltaTime;
			if (time_to_explosion <= 0) {
				SendMessage("explode");	
			}
		}
	}
	
	public override void OnModifierGained(Modifier new_mod)
	{
		if (new_mod.definition.id == "kick_stun") {
			// A running fuse is not restarted by later kick stuns.
			if (time_to_explosion < 0) {
				time_to_explosion = 1f;
			}
		}
	}
}
