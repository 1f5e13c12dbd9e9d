/*
 * Flies sideways at a randomized speed while FixedUpdate pulls its vertical velocity by gravity,
 * optionally spinning, and reflects off the ground at y = 0. inherit_definition must run before
 * on_fire, which reads _definition. Until the first bounce, each Update raycasts the path just
 * covered and damages each collider once. Life counts down only after the standstill, and the
 * GameObject is destroyed at zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialBullet : Bullet {
	protected float standstill_left;
	protected float life_left;
	public int direction;
	public float rotation;
	public bool collides_with_enemies;
	public string hit_sound = string.Empty;
	protected float delta_y;
	/// <summary>
	/// Colliders already hit since firing; each is damaged at most once, because the long ray
	/// overlaps earlier frames' paths.
	/// </summary>
	protected HashSet< Collider > already_collided = new HashSet< Collider >();
	protected bool no_longer_volatile;

	protected float speed;
	private MaterialBulletDefinition _definition;
	public bool become_projectile_on_bounce;

	protected override void on_fire() {
		already_collided  = new HashSet< Collider >();
		delta_y += _definition.spread * Random.Range(-1f, 1f);
		delta_y += _definition.delta_y * my_variation;
		speed = _definition.speed * my_variation;
		standstill_left = _definition.standstill;
		if (direction == -1) {
			var s = transform.localScale;
			s.x *= -1;
			transform.localScale = s;
		}
		if (_definition.rotation > 0 ) {
			rotation = my_variation * _definition.rotation;
			if (Random.Range(0,2) == 0) {
				rotation *= -1;
			}
		}
	}

	/// <summary>
	/// A fresh random factor on each read; with variation 0.2 it falls between 0.8 and 1.2.
	/// </summary>
	protected float my_variation {
		get {
			return Random.Range(1-_definition.variation, 1+_definition.variation);
		}
	}

	protected override void Update() {
		base.Update();
		// While standing still the bullet neither moves, hits, nor loses life.
		if (standstill_left > 0) {
			standstill_left -= Time.deltaTime;
			return;
		}
		var old_pos = transform.position;
		transform.Translate(
			speed * Time.deltaTime * direction,
			Time.deltaTime * delta_y, 0,
			Space.World);
		transform.Rotate(0f,0f,rotation * Time.deltaTime, Space.World);
		if (transform.position.y < 0) {
			bounce();
		}

		if (collides_with_enemies && !no_longer_volatile) {
			var pos = transform.position;
			var dir = (pos-old_pos).normalized;
			var checked_ranged = 10f;
			// Casts from 10 units behind the old position up to the new one, so what the bullet
			// passed this frame can be hit, not what still lies ahead.
			var hits = Physics.RaycastAll(old_pos-dir*checked_ranged,dir,checked_ranged+(pos-old_pos).magnitude,layer);
			foreach(var hit in hits) {
				if (already_collided.Contains(hit.collider)) {
					continue;
				}
				already_collided.Add(hit.collider);
				var obj = hit.collider.GetComponent<IDamageable>();
				if (obj == null) {
					Debug.LogError("Bullet hit something but it's not a LevelObject, how quaint!");
				} else {
					// Lets other components on this GameObject, such as Freezer, react to the hit;
					// no error if none does.
					SendMessage("inflicted_damage",obj, SendMessageOptions.DontRequireReceiver);
					obj.ReceiveKnockback(
						Random.Range(1f, 1.4f) * _definition.knockback, 
						old_pos,
						false);
					obj.ReceiveDamage(this, 1f);
					if (definition.attaches_modifier.Length >0) {
						Modifier.Attach((IModifiable)obj,Definitions.modifier(definition.attaches_modifier));
					}
				}
				if (hit_sound != string.Empty) {
					Audio.play(hit_sound);
				}
			}
		}

		life_left -= Time.deltaTime;
		if (life_left <= 0) {
			die();
		}
	}
		
	/// <summary>
	/// Moving by -2y mirrors a point below ground to the same height above it, e.g. y = -0.3
	/// becomes 0.3; vertical velocity flips and halves, so -10 becomes 5, and the bullet stops
	/// dealing damage.
	/// </summary>
	protected virtual void bounce() {
		speed *= .5f;
		delta_y *= -.5f;
		life_left *= .8f;
		rotation *= .4f;
		transform.Translate(0, -2 * transform.position.y, 0, Space.World);
		no_longer_volatile = true;
		if (hit_sound != string.Empty) {
			Audio.play(hit_sound);
		}

		if (become_projectile_on_bounce) {
			convert_to_projectile();
		}
	}

	/// <summary>
	/// Gravity is skipped during standstill, so the arc starts when motion does.
	/// </summary>
	private void FixedUpdate() {
		if (standstill_left > 0 ) {
			return;
		}
		delta_y += _definition.gravity * Time.fixedDeltaTime;
	}

	protected void die() {
		Destroy(gameObject);
	}

	public override BulletDefinition definition {
		get { return _definition; } 
	}


	public override void inherit_definition(BulletDefinition def) {
		_definition = def as MaterialBulletDefinition;
		life_left = _definition.life;
	}

	/// <summary>
	/// Removes this component and hands the current speed and vertical velocity to a new
	/// ProjectileChunk with a lifespan of 4.
	/// </summary>
	void convert_to_projectile() {
		Destroy(this);
		var proj = gameObject.AddComponent<ProjectileChunk>();
		proj.receive_lifespan(4);
		proj.receive_scale(1);
		proj.receive_spin(10);
		proj.receive_velocity(0);
		proj.add_delta(new Vector2(speed,delta_y));
		proj.on_externally_created();
	}
}
