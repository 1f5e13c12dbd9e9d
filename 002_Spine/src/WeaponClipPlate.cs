using UnityEngine;

/// <summary>
/// HUD clip display: one bullet image per round left in the clip, refilled step by step during
/// reload.
/// </summary>
public class WeaponClipPlate : MonoBehaviour 
{
	public GameObject[] bullets;
	private int numBullets;
	private int ammoCount;
	
	private  static WeaponClipPlate instance = null;

	private const float NOT_RELOADING = -1f;
	private float reloadTime = NOT_RELOADING;
	private int bulletsReloaded;
	
	void Awake () 
	{
		instance = this; // singleton (there should only be one clipPlate visible...)
		
		gameObject.SetActiveRecursively(false); // de-activate the whole panel
	
		// Delayed so PlayerCharacter has time to set its weapon first.
		Invoke("SetPanel", 0.1f);
		reloadTime = NOT_RELOADING;
	}
	
	void SetPanel()
	{
		if (PlayerController.Player.currentWeapon == null) return;
		
		
		if (PlayerController.Player.currentWeapon.level_def.clip_size > 1)
		{
			gameObject.SetActiveRecursively(false); // deactivate plate, then activate bullets
			
			// activate as many bullets as can fit in a clip (player's clip might not be full)
			numBullets = PlayerController.Player.currentWeapon.level_def.clip_size - PlayerController.Player.currentWeapon.fired_since_last_reload;
			numBullets = Mathf.Min(numBullets, PlayerController.Player.currentWeapon.current_ammo_count); // clip will be less than full, admittedly. 
			
			for (int i=0; i<numBullets; i++) bullets[i].SetActiveRecursively(true);
			
			ammoCount = PlayerController.Player.currentWeapon.current_ammo_count; // just to compare later how many bullet images to remove afer shots fired
			
			gameObject.active = true; // activate the plate afterwards
			reloadTime = NOT_RELOADING;
		}
		else
		{
			gameObject.SetActiveRecursively(false);
		}
	}
	
	void SpendBullet()
	{
		if (PlayerController.Player.currentWeapon.level_def.clip_size < 1) return;
		// Fire input that did not lower the ammo count does not remove a bullet.
		if (ammoCount == PlayerController.Player.currentWeapon.current_ammo_count) return;
		
		ammoCount = PlayerController.Player.currentWeapon.current_ammo_count; // again to compare later
		
		numBullets--; if (numBullets < 0) numBullets = 0;
		bullets[numBullets].SetActiveRecursively(false);
		
		// An empty clip starts the reload timer using the weapon's reload_time.
		if (numBullets == 0)
		{
			reloadTime = PlayerController.Player.currentWeapon.level_def.reload_time;
			bulletsReloaded = 0;
		}
	}
	
	void Update()
	{
		if (reloadTime > 0)
		{
			reloadTime -= Time.deltaTime;
			if (reloadTime < 0)
			{
				reloadTime = NOT_RELOADING;
				SetPanel();
			}
			else
			{
				// Example: reload 2s, 0.5s left, clip 8: fraction 0.75 gives 6 bullets shown.
				// After the timer ends, SetPanel resets the plate.
				float fraction = 1f - (reloadTime / PlayerController.Player.currentWeapon.level_def.reload_time);
				int toBeReloaded = (int)(fraction * PlayerController.Player.currentWeapon.level_def.clip_size);
				while (toBeReloaded != bulletsReloaded)
				{
					bullets[bulletsReloaded].SetActiveRecursively(true);
					bulletsReloaded++;
				}
			}
		}
	}
	
	void OnDestroy()
	{
		instance = null;
	}
	
	public static void DisplayAmmo()
	{
		if (instance) instance.SetPanel();
	}
	
	public static void ShotsFired()
	{
		if (instance) instance.SpendBullet();
	}
}
