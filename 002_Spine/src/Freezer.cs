/*
 * Freezes a damaged, still-living Enemy for freeze_time scaled by its freeze multiplier.
 */
using UnityEngine;

public class Freezer : MonoBehaviour {
	internal float freeze_time;

	void inflicted_damage(LevelObject to_obj) {
		var en = to_obj as Enemy;
		if (!en.died) {
			en.receive_freeze(en.definition.freeze_multiplier*freeze_time);
		}
	}
}
