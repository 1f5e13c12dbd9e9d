/*
 * Lets the player switch weapons with a swipe on the HUD. Update follows one finger that starts
 * inside the screen region marked by leftDown and leftUp. Once that finger has moved treshold
 * pixels and sits left of where it began, ShowPlate opens buttons for the weapons in the player's
 * arsenal. While the finger moves, the button under it is highlighted. When the finger lifts, is
 * cancelled, or every touch ends, ChooseWeaponFromLastSelectedAndHide selects that weapon and
 * resets the tracking. Buttons are laid out only on the first show, which also caches each
 * weapon's arsenal index for selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponSwiper : MonoBehaviour
{
	public GameObject thePlate;
	public GameObject toPistol;
	public GameObject toShotgun;
	public GameObject toGatling;
	public GameObject toBow;
	public GameObject toFish;
	public Transform highlight;
	public GameObject pistolEmpty;
	public GameObject shotgunEmpty;
	public GameObject gatlingEmpty;
	public GameObject bowEmpty;
	public GameObject fishEmpty;
	public Transform leftDown;
	public Transform leftUp;
	Vector3 leftDownPos;
	Vector3 leftUpPos;

	/// <summary>
	/// int.MinValue means no finger is tracked; any other value is the Unity fingerId being
	/// followed.
	/// </summary>
	int fingerId = int.MinValue;
	
	Vector2 startPos;
	public float treshold = 40;
	bool plateShown;
	
	GameObject lastSelected;
	bool plateInitialized;
	/// <summary>
	/// Arsenal indices found in ShowPlate, or -1 until that weapon is found. Pistols have no cached
	/// index, because index 0 is used for them.
	/// </summary>
	int ishotgun = -1;
	int igatling = -1;
	int ibow = -1;
	int ifish = -1;

	/// <summary>
	/// Pairs a plate button with the object shown while its weapon has no ammo.
	/// </summary>
	class WeaponButtonState
	{
		public GameObject button;
		public GameObject empty;
		public Weapon weapon;
		
		public WeaponButtonState(GameObject button, GameObject emptyButton, Weapon weapon)
		{
			this.button = button;
			this.empty = emptyButton;
			this.weapon = weapon;
		}

		public void Show()
		{
			// With no ammo, the button's children are hidden but the button itself stays active
			// without its collider, so it is visible but the raycast in ObjectFromTouchPos cannot
			// hit it; the empty object shows alongside it.
			if (weapon.current_ammo_count == 0)
			{
				button.SetActiveRecursively(false);
				button.active = true;
				empty.active = true;
				button.collider.enabled = false;
			}
			else
			{
				button.SetActiveRecursively(true);
				empty.active = false;
				button.collider.enabled = true;
			}
		}
	}

	List<WeaponButtonState> weapons = new List<WeaponButtonState>();

	void Awake()
	{
		// Awake hides the whole object, and Init runs 0.1 seconds later to decide whether it
		// becomes usable.
		fingerId = int.MinValue;
		gameObject.SetActiveRecursively(false);
		Invoke("Init", 0.1f);
	}
	
	void Init()
	{
		// Below 2 the object stays inactive, so Update never runs and swiping is off.
		if (Persistence.vars["ach_weapons_all_unlock"] < 2)
		{
			gameObject.SetActiveRecursively(false);
		}
		else
		{
			gameObject.active = true;
			thePlate.SetActiveRecursively(false);
		}
	}
	
	void Start()
	{
		// The markers are converted to screen pixels because Update compares raw touch positions
		// against them.
		leftDownPos = HUDManager.active_instance.hud_cam.WorldToScreenPoint(leftDown.position);
		leftUpPos = HUDManager.active_instance.hud_cam.WorldToScreenPoint(leftUp.position);

		// Slot positions in plate order. ShowPlate packs the weapons the player owns into these
		// slots in arsenal order, leaving no gaps. Example: with only pistols and gatling in the
		// arsenal, the gatling button moves to the second slot, the shotgun's position.
		buttonPositions.Add(toPistol.transform.localPosition);
		buttonPositions.Add(toShotgun.transform.localPosition);
		buttonPositions.Add(toGatling.transform.localPosition);
		buttonPositions.Add(toBow.transform.localPosition);
		buttonPositions.Add(toFish.transform.localPosition);
	}

	void OnDestroy()
	{
		plateInitialized = false;
	}

	List<Vector3> buttonPositions = new List<Vector3>();
	
	void Update()
	{
		// While a finger is tracked, the plate opens on the swipe and then follows that finger for
		// highlighting.
		if (fingerId != int.MinValue)
		{
			if (Input.touchCount > 0)
			{
				foreach (var touch in Input.touches)
				{
					if (touch.phase == UnityEngine.TouchPhase.Moved && touch.fingerId == fingerId)
					{
						if (!plateShown)
						{
							// Example: with treshold 40, a move from (500,200) to (470,170) covers
							// about 42 pixels and ends to the left, so the plate shows.
							float d = Vector2.Distance(touch.position,startPos);
							if (d >= treshold)
							{
								if (touch.position.x < startPos.x)
								{
									ShowPlate();
								}
							}
						}
						else
						{
							// Hit-tested on every move; anything other than one of the five
							// buttons clears both the highlight and the pending choice.
							lastSelected = ObjectFromTouchPos(touch.position);
							if (lastSelected == toPistol)
							{
								SetHighlightTo(toPistol);
							}
							else if (lastSelected == toShotgun)
							{
								SetHighlightTo(toShotgun);
							}
							else if (lastSelected == toGatling)
							{
								SetHighlightTo(toGatling);
							}
							else if (lastSelected == toBow)
							{
								SetHighlightTo(toBow);
							}
							else if (lastSelected == toFish)
							{
								SetHighlightTo(toFish);
							}
							else
							{
								SetHighlightTo(null);
								lastSelected = null;
							}
						}
					}
					else if (touch.phase == UnityEngine.TouchPhase.Ended && touch.fingerId == fingerId)
					{
						// Lifting the finger commits the highlighted weapon and hides the plate.
						ChooseWeaponFromLastSelectedAndHide();
					}
					else if (touch.phase == UnityEngine.TouchPhase.Canceled && touch.fingerId == fingerId)
					{
						ChooseWeaponFromLastSelectedAndHide();
					}
				}
			}
			else
			{
				// With no touches left, a tracked finger is treated as lifted, so tracking is
				// reset even without an Ended phase.
				ChooseWeaponFromLastSelectedAndHide();
			}
		}
		else if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				if (touch.phase == UnityEngine.TouchPhase.Began)
				{
					// controlling only right side of screen
					if (touch.position.x > leftDownPos.x)
					{
						if (touch.position.y > leftDownPos.y)
						{
							if (touch.position.y < leftUpPos.y)
							{
								fingerId = touch.fingerId;
								startPos = touch.position;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Selects through the cached arsenal index, with pistols at index 0. If no button is
	/// highlighted, nothing is selected, but the plate still closes, tracking stops and the ammo
	/// display refreshes.
	/// </summary>
	void ChooseWeaponFromLastSelectedAndHide()
	{
		// Choose Weapon from last selected
		if (lastSelected == toPistol)
		{
			PlayerController.Player.SelectWeaponFromArsenal(PlayerController.Player.arsenal[0]);
		}
		else if (lastSelected == toShotgun)
		{
			PlayerController.Player.SelectWeaponFromArsenal(PlayerController.Player.arsenal[ishotgun]);
		}
		else if (lastSelected == toGatling)
		{
			PlayerController.Player.SelectWeaponFromArsenal(PlayerController.Player.arsenal[igatling]);
		}
		else if (lastSelected == toBow)
		{
			PlayerController.Player.SelectWeaponFromArsenal(PlayerController.Player.arsenal[ibow]);
		}
		else if (lastSelected == toFish)
		{
			PlayerController.Player.SelectWeaponFromArsenal(PlayerController.Player.arsenal[ifish]);
		}
		lastSelected = null;
		plateShown = false;
		thePlate.SetActiveRecursively(false);
		fingerId = int.MinValue;
		WeaponClipPlate.DisplayAmmo();
	}
	
	GameObject ObjectFromTouchPos(Vector2 toucpos)
	{
		Ray ray = HUDManager.active_instance.hud_cam.ScreenPointToRay(new Vector3(toucpos.x, toucpos.y, 0));
		RaycastHit hit;
		// The mask is the HUD layer's bit, so only colliders on the HUD layer can be hit.
		if (Physics.Raycast (ray, out hit, Mathf.Infinity, 1 << HUDManager.HUD_LAYER)) {
			return hit.collider.gameObject;
		}
		return null;
	}
	
	void SetHighlightTo (GameObject target)
	{
		if (target == null)
		{
			highlight.gameObject.SetActiveRecursively(false);
			return;
		}
		// Keeps the highlight's local offset while reparenting it, so it sits at the same spot
		// relative to each button.
		Vector3 lp = highlight.localPosition;
		highlight.gameObject.SetActiveRecursively(true);
		highlight.parent = target.transform;
		highlight.localPosition = lp;
	}
	
	void ShowPlate()
	{
		thePlate.active = true;
		highlight.gameObject.active = false;
		plateShown = true;
		SetHighlightTo(null);
		
		// The first show builds the weapon list from the arsenal, caches indices and lays out the
		// buttons; later shows reuse it and only refresh ammo state.
		if (!plateInitialized)
		{
			ishotgun = -1;
			igatling = -1;
			ibow = -1;
			ifish = -1;
			plateInitialized = true;
			weapons.Clear();
			for (int i = 0; i < PlayerController.Player.arsenal.Count; i ++)
			{
				Weapon w = PlayerController.Player.arsenal[i];
				if (w.definition.id == "dual_pistols")
				{
					weapons.Add(new WeaponButtonState(toPistol, pistolEmpty, w));
				}
				else if (w.definition.id == "shotgun")
				{
					weapons.Add(new WeaponButtonState(toShotgun, shotgunEmpty, w));
					ishotgun = i;
				}
				else if (w.definition.id == "gatling")
				{
					weapons.Add(new WeaponButtonState(toGatling, gatlingEmpty, w));
					igatling = i;
				}
				else if (w.definition.id == "bone_bow")
				{
					weapons.Add(new WeaponButtonState(toBow, bowEmpty, w));
					ibow = i;
				}
				else if (w.definition.id == "launcher")
				{
					weapons.Add(new WeaponButtonState(toFish, fishEmpty, w));
					ifish = i;
				}
			}
			for (int i = 0; i < weapons.Count; i ++)
			{
				weapons[i].button.transform.localPosition = buttonPositions[i];
			}
			// Posted only when the plate is built, not on every show.
			EventManager.PostEvent(EventManager.EType.WEAPON_SWIPE_DISPLAYED, null);
		}

		foreach (WeaponButtonState wbs in weapons)
		{
			wbs.Show();
		}
	}
}
