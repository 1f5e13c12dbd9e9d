/*
 * Marks the player's x on the ground with an indicator, waits wait_time, then arcs toward that
 * mark over travel_time and detonates for radius damage on reaching the ground or when time runs
 * out. A coroutine steps the phases and sets velocities, Update moves by them and drives the
 * descent countdown, and FixedUpdate applies the vertical acceleration.
 */
using UnityEngine;
using System.Collections;

public class SemiGuidedBallisticBullet : Bullet {
	private const int PHASE_CHARGING = 1;
	private const int PHASE_ASCENDING = 2;
	private const int PHASE_DESCENDING = 3;
	private const int PHASE_DETONATED = 4;

	public float travel_time = 2f;
	public float wait_time = 1f;
	public float g_boost = 1f;
	public float upward_force = 20f;
	public float offset_x;
	public GameObject indicator_prefab;
	public int direction;
	public string effect_id = string.Empty;
	public float detonation_radius = 20f;

	private GameObject _indicator;

	private int phase;
	private float _delta_x;
	private float _delta_y;
	private float _delta_delta_y;
	private float _time_to_detonation;
	private MaterialBulletDefinition _definition;

	public void lock_target(float x_coord) {
		_indicator = GameObject.Instantiate(indicator_prefab);
		_indicator.transform.position = new Vector3(x_coord, 0, 0);
	}

	protected override void on_fire() {
		// The coroutine runs only to its first wait here, so lock_target creates the indicator
		// before it is read.
		StartCoroutine(fire_control());
		lock_target(PlayerController.Player.transform.position.x);	
	}

	IEnumerator fire_control() {
		phase = PHASE_CHARGING;
		_delta_x = 0;
		_delta_y = 0;
		yield return new WaitForSeconds(wait_time);
		phase = PHASE_ASCENDING;
		// With travel_time 2, upward_force 20 and g_boost 1, ascent lasts 1 s and acceleration is
		// -20, so vertical speed reaches zero at the apex; g_boost 2 makes it -40 and the apex
		// comes at 0.5 s.
		float ascent_time = .5f*travel_time;
		_delta_x = (_indicator.transform.position.x-transform.position.x)/travel_time;
		_delta_y = upward_force;
		_delta_delta_y = -_delta_y/ascent_time;
		_delta_delta_y *= g_boost;
		yield return new WaitForSeconds(ascent_time);
		_time_to_detonation = travel_time-ascent_time;
		phase = PHASE_DESCENDING;
	}

	void FixedUpdate() {
		// _delta_delta_y stays 0 until ascent begins, so the bullet sits still while charging.
		_delta_y += _delta_delta_y * Time.fixedDeltaTime;
	}

	protected override void Update() {
		base.Update();
		transform.Translate(
			_delta_x * Time.deltaTime,
			_delta_y * Time.deltaTime,
			0);
		switch (phase) {
		case PHASE_CHARGING:
			break;
		case PHASE_ASCENDING:
			ascent();
			break;
		case PHASE_DESCENDING:
			descent();
			break;
		case PHASE_DETONATED:
			detonate();
			break;
		}
		return;
	}

	void ascent() {
		
	}

	void descent() {
		_time_to_detonation -=Time.deltaTime;
		if (_time_to_detonation <=0 || transform.position.y <= 0) {
			detonate();
		}
	}

	void detonate() {
		// Destroy takes effect at frame end, so transform.position is still valid for the effects
		// and damage below.
		Destroy(_indicator);
		Destroy(gameObject);
		Utility.create_new_effect(
			Definitions.effect(definition.hit_effect),
			transform.position
		);
		Utility.ExecuteDamageRadius(
			transform.position.FlattenZ(),
			damage,
			detonation_radius,
			PlayerController.LAYER | Enemy.LAYER,
			0.2f
		);
		Utility.create_new_effect(
			Definitions.effect(effect_id),
			transform.position
		);
		Audio.play("Explosion");
	}

	public override BulletDefinition definition {
		get { return _definition; } 
	}


	public override void inherit_definition(BulletDefinition def) {
		_definition = def as MaterialBulletDefinition;
	}
}
