using UnityEngine;

[AddComponentMenu("HUD/Relayers/Player Controls Relayer")]
public class ControlsRelayer : MonoBehaviour
{
	public Controls relay_what;
	public int relay_howmuch;
	
	internal void execute() 
	{ 
		if (PlayerController.Player)
		{
			// get to player
			PlayerController.Player.ReceiveControl(relay_what, relay_howmuch);
		}
		
		// The plate is refreshed after the player has handled the input, so it reads the updated
		// weapon state.
		if (relay_what == Controls.change_weapon) // that means, control buttons were pressed: need to update clip
		{
			WeaponClipPlate.DisplayAmmo();
		}
		else if (relay_what == Controls.fire) // that means, player fired. Need to update clip
		{
			WeaponClipPlate.ShotsFired();
		}
		
		if (relay_what == Controls.change_weapon_from_plate) // that means, player picked another weapon from the clip panel. need to update clip panel display
		{
			WeaponClipPlate.DisplayAmmo();
		}
		
	}
	
}
