/*
 * Names the button interaction modes, from none to two hold variants.
 */
using UnityEngine;

public enum ButtonTypes
{
	none,
	click_immediate,
	click_release_overme,
	hold_strict,
	hold_persistent
}
