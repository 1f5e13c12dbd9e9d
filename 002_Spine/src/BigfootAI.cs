/*
 * Aims a Bigfoot stomp. think sets a target x at the player plus a random offset of up to
 * ±stomp_deviation, and Update glides the body toward it while scanning. Once the body has stayed
 * within 4 units for longer than stomp_hesitation seconds, the next think fires the first attack.
 */
using SolmeLin;
using UnityEngine;

public class BigfootAI : AI
{
	const float targeting_threshold = 4f;

	Vector3 _velocity;
	float guide_speed;
	float stomp_hesitation;
	float stomp_deviation;

	float accumulated_targeting_time;

	Bigfoot body { get { return who as Bigfoot; } }

	protected override void Start()
	{
		base.Start();

		body.max_allowed_stomps = who.definition.data["num_stomps"].ToInt();
		guide_speed = who.definition.data["guide_speed"].ToFloat();
		stomp_hesitation = who.definition.data["stomp_hesitation"].ToFloat();
		stomp_deviation = who.definition.data["stomp_deviation"].ToFloat();
	}

	protected override void Update()
	{
		if ( body.state == Bigfoot.State.scanning ){
			Vector3 target = body.transform.position;
			target.x = body.foot_target_x;
			// SmoothDamp with smoothTime 1/guide_speed means a guide_speed of 2 settles in roughly
			// half a second. Each think moves the target, which can reset the accumulated time.
			transform.position = Vector3.SmoothDamp(body.transform.position, target, ref _velocity, 1f/guide_speed);

			float dif = Mathf.Abs(target.x - body.transform.position.x);
			if ( dif < targeting_threshold ){
				accumulated_targeting_time += Time.deltaTime;
			} else {
				accumulated_targeting_time = 0;
			}
		}
	}

	protected override void think()
	{
		body.foot_target_x = PlayerController.Player.transform.position.x;
		body.foot_target_x += Random.Range(-1f, 1f) * stomp_deviation ;

		if ( body.state == Bigfoot.State.scanning && accumulated_targeting_time > stomp_hesitation ){
			body.execute_attack(body.my_attacks[0]);
		}
	}
}
