/*
 * Shows a weapon plate for a short time, marking which weapons the player owns and highlighting
 * the current one. The static Show, Hide, SwitchToWeapon and NextWeapon calls act on the last
 * instance to run Awake, so an instance must have awakened before they are called. Show resets a
 * timer that Update advances while the object is active, and after stayTime seconds the plate
 * hides itself. Ownership flags are read from the arsenal only on the first show.
 */
using UnityEngine;

public class WeaponSwitchPlate : MonoBehaviour
{
	public float stayTime = 1;
	public GameObject pistols;
	public GameObject shotgun;
	public GameObject shotgunMissing;
	public GameObject gatling;
	public GameObject gatlingMissing;
	public GameObject bow;
	public GameObject bowMissing;
	public GameObject fish;
	public GameObject fishMissing;
	public Transform highlight;
	bool bshotgun;
	bool bgatling;
	bool bbow;
	bool bfish;
	
	/// <summary>
	/// Set in Awake; every static method goes through it.
	/// </summary>
	static WeaponSwitchPlate instance = null;
	
	void Awake()
	{
		instance = this;
		gameObject.SetActiveRecursively(false);
	}

	bool weaponListInit = false;
	/// <summary>
	/// weaponListInit limits this to a single pass over the arsenal.
	/// </summary>
	void InitWeapons()
	{
		if (weaponListInit)
			return;
		weaponListInit = true;
		foreach (Weapon w in PlayerController.Player.arsenal)
		{
			if (w.definition.id=="shotgun")
			{
				bshotgun = true;
			}
			else if (w.definition.id=="gatling")
			{
				bgatling = true;
			}
			else if (w.definition.id=="bone_bow")
			{
				bbow = true;
			}
			else if (w.definition.id == "launcher")
			{
				bfish = true;
			}
		}
	}

	float visibleTimer = 0;

	bool shown;
	
	void ShowButtons()
	{
		shown = true;
		InitWeapons ();
		base.gameObject.active = true;
		pistols.SetActiveRecursively(true);
		shotgun.SetActiveRecursively(bshotgun);
		// The missing markers are optional and show only when their weapon is absent.
		if (shotgunMissing)
			shotgunMissing.SetActiveRecursively(!bshotgun);
		gatling.SetActiveRecursively(bgatling);
		if (gatlingMissing)
			gatlingMissing.SetActiveRecursively(!bgatling);
		bow.SetActiveRecursively(bbow);
		if (bowMissing)
			bowMissing.SetActiveRecursively(!bbow);
		fish.SetActiveRecursively(bfish);
		if (fishMissing)
			fishMissing.SetActiveRecursively(!bfish);
		SetHighlight();
	}

	void SetHighlight()
	{
		// Reparents the highlight to the current weapon's button, keeping its local offset; a
		// weapon id not listed here leaves it with no parent.
		Vector3 lp = highlight.localPosition;
		Weapon w = PlayerController.Player.currentWeapon;
		Transform targetTransform = null;
		if (w.definition.id=="dual_pistols")
		{
			targetTransform = pistols.transform;
		}
		else if (w.definition.id=="shotgun")
		{
			targetTransform = shotgun.transform;
		}
		else if (w.definition.id=="gatling")
		{
			targetTransform = gatling.transform;
		}
		else if (w.definition.id=="bone_bow")
		{
			targetTransform = bow.transform;
		}
		else if (w.definition.id=="launcher")
		{
			targetTransform = fish.transform;
		}
		highlight.parent = targetTransform;
		highlight.localPosition = lp;
	}
	
	void HideButtons()
	{
		if (!shown)
			return;
		shown = false;
		base.gameObject.SetActiveRecursively(false);
	}
	
	void Update()
	{
		// -1 means the timer is stopped. Show sets it to 0, so with stayTime 1 the plate hides
		// after about one second of frames.
		if (visibleTimer >= 0)
		{
			visibleTimer += Time.deltaTime;
			if (visibleTimer >= stayTime)
			{
				visibleTimer = -1;
				Hide();
			}
		}
	}
	
	public static void Show()
	{
		instance.visibleTimer = 0;
		instance.ShowButtons();
	}
	
	public static void Hide()
	{
		if (!instance.shown)
			return;
		instance.HideButtons();
	}
	
	public static void SwitchToWeapon(int weapon)
	{
		// weapon is one-based: 1 selects arsenal[0].
		PlayerController.Player.SelectWeaponFromArsenal(PlayerController.Player.arsenal[weapon-1]);
		instance.HideButtons();
	}
	
	public static void NextWeapon()
	{
		instance.SetHighlight();
	}
}
