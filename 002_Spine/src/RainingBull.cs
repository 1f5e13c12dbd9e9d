/*
 * Spawned object that damages enemies once after damage_time, then destroys itself after
 * kill_time.
 */
using UnityEngine;

public class RainingBull : MonoBehaviour
{
	public string effect_on_hit_ground;
	public float damage_radius = 4f;
	public float damage_amount = 30f;
	public float damage_time = 1f;
	public float kill_time = 3f;

	void Start()
	{
		Invoke("do_damage", damage_time);
		Invoke("die", kill_time);
	}

	private void do_damage()
	{
		Vector3 pos = transform.position;
		// Every enemy-layer collider in the radius takes one hit. The amount is truncated to an
		// int, so 30.7 becomes 30.
		Collider[] hits = Physics.OverlapSphere(pos, damage_radius, Enemy.LAYER);
		foreach (Collider hit in hits)
		{			 
			LevelObject hitObject = hit.gameObject.GetComponent<LevelObject>();
			GenericDamage damage = new GenericDamage(transform.localPosition,(int)this.damage_amount, string.Empty);
            hitObject.ReceiveDamage(damage, 1);
		}


		Audio.play("BullDrop");
		Utility.create_new_effect(effect_on_hit_ground, transform.position);
	}

	private void die()
	{
		Destroy(gameObject);
	}
}
