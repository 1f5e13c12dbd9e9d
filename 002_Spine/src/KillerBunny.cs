/*
 * Enemy variant that picks a random latch angle for each new latch target, eases its local height
 * back to 0 while moving, and snaps to y 0 on death.
 */
using UnityEngine;

public class KillerBunny : Enemy {
	
	public int min_latch_angle = -45;
	public int max_latch_angle = 45;


	protected float latch_angle = 0;

	
	public KillerBunny() {
		
	}
	
	public override void process_latch(SwarmAttachPoint target_point) {
		// Checked before base.process_latch changes latched_onto; clearing the latch or repeating
		// the same target keeps the old angle.
		bool new_target = latched_onto != target_point && target_point != null;
		base.process_latch(target_point);
		if (new_target) {
			latch_angle = Random.Range(min_latch_angle, max_latch_angle);
		}
	}
	
	protected override void update_latch() {
		if (latched_onto == null) {
			return;
		}
		base.update_latch();
	}
	

	private float _vel;
	
	protected override void UpdateMovement() {
		base.UpdateMovement();
		var pos = transform.localPosition;
		pos.y = Mathf.SmoothDamp(pos.y, 0, ref _vel, 0.5f);
		transform.localPosition = pos;
	}
	
	private void on_entity_death() {
		var pos = transform.position;
		pos.y = 0;
		transform.position = pos;
	}
	
	protected override void launched() {
		base.launched();
		offset_renderer_z(0);
	}
}
