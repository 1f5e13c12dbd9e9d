/*
 * Enemy that can destroy its whole GameObject and that always respects blocking when moving.
 */
using UnityEngine;

[AddComponentMenu("Enemies/Vampire Cowboy")]
public class Vampire : Enemy {

	#region implemented abstract members of Enemy
	public void kill_me() {
		Destroy (gameObject); 
	}

	/// <summary>
	/// plow_through is ignored: false is always passed, so a blocked step returns 0.
	/// </summary>
	public override int TryMove (float per_second, bool plow_through = false)
	{
		int direction = base.TryMove (per_second, false);

		if (!animationHelper)
			return direction;

		return direction;

	}
	#endregion
}
