using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gameplay helpers shared by many classes: effects, area damage, loot drops, screen picking and
/// small formatting and collection helpers.
/// </summary>
public static class Utility
{
	/// <summary>
	/// Instantiates the effect's prefab at position, mirrored on x when flip is set, and plays its
	/// sound. A null definition (an unknown id) or a missing prefab gives null.
	/// </summary>
	public static GameObject create_new_effect(FXDefinition fx, Vector3 position, bool flip = false)
	{
		GameObject effect = spawn_effect(fx);
		if (effect == null)
			return null;
		effect.transform.position = position;
		if (flip)
		{
			Vector3 scale = effect.transform.localScale;
			scale.x = -scale.x;
			effect.transform.localScale = scale;
		}
		return effect;
	}

	/// <summary>
	/// Instantiates the effect's prefab as a child of parent, at the parent's origin.
	/// </summary>
	public static GameObject create_new_effect_under_parent(FXDefinition fx, Transform parent)
	{
		GameObject effect = spawn_effect(fx);
		if (effect == null)
			return null;
		effect.transform.parent = parent;
		effect.transform.localPosition = Vector3.zero;
		return effect;
	}

	static GameObject spawn_effect(FXDefinition fx)
	{
		if (fx == null)
			return null;
		GameObject prefab = ResourceManager.get_resource(fx.prefab_id, ResType.prefab) as GameObject;
		if (prefab == null)
		{
			Debug.LogWarning("Effect " + fx.id + " has no prefab " + fx.prefab_id);
			return null;
		}
		if (!string.IsNullOrEmpty(fx.play_sound))
			Audio.play(fx.play_sound);
		return GameObject.Instantiate(prefab);
	}

	/// <summary>
	/// Damages every IDamageable on layer_mask within radius of center once. The damage falls off
	/// linearly from full at the centre to edge_fraction of it at the radius; it carries an
	/// "Enemy" modifier of enemy_percent, and knockback (scaled like the damage) pushes away from
	/// the centre.
	/// </summary>
	public static void ExecuteDamageRadius(Vector3 center, int damage, float radius, int layer_mask, float edge_fraction, int enemy_percent = 100, int knockback = 0)
	{
		var done = new HashSet<IDamageable>();
		foreach (Collider col in Physics.OverlapSphere(center, radius, layer_mask))
		{
			IDamageable target = col.gameObject.GetComponent<IDamageable>();
			if (target == null || !done.Add(target))
				continue;
			float distance = (target.selfTransform.position - center).magnitude;
			float falloff = Mathf.Lerp(1f, edge_fraction, radius > 0f ? Mathf.Clamp(distance / radius, 0f, 1f) : 0f);
			GenericDamage dmg = new GenericDamage(center, Mathf.FloorToInt(damage * falloff), string.Empty);
			dmg.add_modifier("Enemy", enemy_percent);
			target.ReceiveDamage(dmg);
			if (knockback != 0)
				target.ReceiveKnockback(knockback * falloff, center);
		}
	}

	/// <summary>
	/// Puts the option's item prefab on the level's tray at x and sends it "spawn_as_drop" with
	/// the option (a Dispenser then spawns option.amount pickups).
	/// </summary>
	public static GameObject GenerateDrop(DropOption option, float x)
	{
		GameObject prefab = ResourceManager.get_resource(option.item, ResType.prefab) as GameObject;
		if (prefab == null)
		{
			Debug.LogWarning("Drop " + option.item + " has no prefab");
			return null;
		}
		GameObject drop;
		if (Level.current != null)
			drop = Level.current.instantiate_to_tray(prefab, x);
		else
		{
			drop = GameObject.Instantiate(prefab);
			drop.transform.position = new Vector3(x, 0f, 0f);
		}
		drop.SendMessage("spawn_as_drop", option, SendMessageOptions.DontRequireReceiver);
		return drop;
	}

	/// <summary>
	/// The object whose collider is under screen_pos as seen by cam, or null.
	/// </summary>
	public static GameObject raycast(Camera cam, Vector2 screen_pos)
	{
		RaycastHit hit;
		if (cam != null && Physics.Raycast(cam.ScreenPointToRay(new Vector3(screen_pos.x, screen_pos.y, 0)), out hit, float.PositiveInfinity, ~0))
			return hit.collider.gameObject;
		return null;
	}

	public static void CaptureScreenshot()
	{
		Application.CaptureScreenshot("screenshot_" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png");
	}

	/// <summary>
	/// Seconds as m:ss, e.g. 75.4 gives "1:15".
	/// </summary>
	public static string formatTime(float seconds)
	{
		int total = Mathf.Max(0, Mathf.FloorToInt(seconds));
		return string.Format("{0}:{1:00}", total / 60, total % 60);
	}

	public static float Clamp(float val, float min, float max)
	{
		return FloatExtensions.Clamp(val, min, max);
	}

	public static Transform FindChildRecursively(Transform xform, string name)
	{
		return TransformExtensions.FindChildRecursively(xform, name);
	}

	public static T weighted_probability_pick<T>(IEnumerable<T> pickables) where T : class, IPickable
	{
		return EnumerableExtensions.weighted_probability_pick(pickables);
	}

	public static T GetRandom<T>(IList<T> list, int min = 0, int max = int.MaxValue)
	{
		return ListExtensions.GetRandom(list, min, max);
	}
}
