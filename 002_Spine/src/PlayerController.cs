/*
 * Runs the player character. It reads keyboard controls and global input events, moves and
 * animates a Spine costume, fires weapons from an arsenal, kicks or shakes off attached swarmers,
 * and applies damage, pickups, costume buffs and status modifiers. Awake loads the costume, and
 * Start then sets up weapons, animations, buffs and stats in a fixed order, because each later
 * step reads what an earlier one filled in. UpdatePC moves the character, advances modifiers and
 * ticks weapons and cooldowns. LateUpdatePC clears the frame's movement request, so movement has
 * to be requested again every frame. Shared state lives in the State flags, the cooldown timers,
 * the knockback pair, the block counters and the buff dictionaries, while GlobalEventManager
 * events carry requests in and notifications out.
 */
using System;
using DentedPixel;
using SolmeLin;
using UnityEngine;
using System.Collections.Generic;
using EnumExtensions;
using UnityEngine.Purchasing;

public class PlayerController : StateableActor, IPickupResolver, IShooter, IControlsReceiver, IAttachTarget, ITransformable, IModifiable, IBleeder, IDamageable
{
	/// <summary>
	/// Awake assigns this, so it refers to whichever player instance woke most recently. The static
	/// SpawnBullet reads its flipDirection.
	/// </summary>
	public static PlayerController Player { get; private set; }
	public Transform visual { get; private set; }
	
	/// <summary>
	/// Bit flags that are combined with | and cleared with &amp; ~. Die replaces the whole value
	/// with None, and InitializeCharacter sets Alive and Initialized again.
	/// </summary>
	[Flags]
	public enum State
	{
		None = 0,
		Initialized = 1 << 0,
		Alive = 1 << 1,
		Walking = 1 << 2,
		Shooting = 1 << 3,
		Kicking = 1 << 4,
		Shaking = 1 << 5,
		Hurting = 1 << 6,
		Reviving = 1 << 7,
		Invulnerable = 1 << 8,
		Controllable = 1 << 9
	}
	public State state { get; private set; }

	/// <summary>
	/// Bit 20 as a layer mask. The same bit is part of BLOCKING_LAYERS below.
	/// </summary>
	public const int LAYER =  1 << 20;
	
	public GameObject	target_indicator;

	private bool _mute;

	protected Collider _selfCollider;
	public Transform muzzle;
	public Spine.Unity.SkeletonUtility skeletonUtility;
	private Spine.Unity.SkeletonAnimator skeletonAnimator;
	public Spine.Skeleton skeleton;
	public Animator selfAnimator;

	[Spine.Unity.SpineAnimation("", "", true)]
	public string blendWalk;
	
	public WeaponAnimationSet currentSet;
	public WeaponAnimationSet[] weaponAnimatinoSets;
	/// <summary>
	/// Filled in InitializeAnimations and keyed by weapon definition id, so it holds one animation
	/// set per weapon.
	/// </summary>
	public Dictionary<string, WeaponAnimationSet> setDictionary = new Dictionary<string, WeaponAnimationSet>();
	
	/// <summary>
	/// Shot counter whose parity alternates the "shootVariation" animator parameter between 0 and
	/// 1.
	/// </summary>
	private int _shotCount;
	protected List<SwarmAttachPoint> swarmAttachPoints = new List<SwarmAttachPoint>();
	/// <summary>
	/// Reused by FindEmptyAttachPoint. It is cleared and then replaced with a fresh FindAll result
	/// on every call.
	/// </summary>
	private List<SwarmAttachPoint> _filterResult;

	private int _currentHealth = 10;
	/// <summary>
	/// Stays -1 until InitializeCharacter computes the real maximum, and currentHealth clamps
	/// against it.
	/// </summary>
	private int real_max_health = -1;

	/// <summary>
	/// Remaining knockback velocity in units per second along x. UpdateMovement moves by it and
	/// shrinks it by knockback_loss each second.
	/// </summary>
	public float knockback_left;
	protected float knockback_loss = 30f;
	public Weapon currentWeapon;
	
	private Status _status;
	
	/// <summary>
	/// Player is set before base.Awake, so the static reference exists as early as possible. The
	/// costume prefab is loaded from Resources under "Costumes/" plus the skin mapped from the
	/// selected costume, and it is parented under the "Visual" child. selfAnimator comes from the
	/// root of that costume instance.
	/// </summary>
	protected override void Awake ()
	{
		Player = this;
		base.Awake ();
		_selfCollider = GetComponent<Collider>();
		visual = _selfTransform.Find("Visual");
		Transform top = Instantiate(Resources.Load<Transform>("Costumes/" + ResourceMapper.GetCostumeSkin(PersistantData.Data.selectedCostume)));
		top.SetParent(visual);
		selfAnimator = top.GetComponent<Animator>();
	}

	
	/// <summary>
	/// The order matters. InitializeWeapons must give currentWeapon a value before
	/// InitializeCharacter passes it to OnWeaponChanged. InitializeAnimations must find the
	/// skeleton before the flipDirection setter writes skeleton.FlipX. InitializeCostumeBuffs must
	/// fill buffs before InitializeCharacter reads the HEALTH and MOVING_SPEED entries.
	/// </summary>
	protected override void Start () {
		InitializeWeapons();
		base.Start ();
		InitializeAnimations();
		InitializeCostumeBuffs();
		InitializeCharacter();

		AddState(oldState);
	}

	/// <summary>
	/// Binds the muzzle's BoneFollower to the skeleton bone named "Muzzle", so bullets spawn at the
	/// animated gun tip.
	/// </summary>
	private void InitializeAnimations() {

		skeletonAnimator = visual.GetComponentInChildren<Spine.Unity.SkeletonAnimator>();
		skeleton = skeletonAnimator.skeleton;
		
		var follower = muzzle.GetComponent<Spine.Unity.BoneFollower>();
		follower.SkeletonRenderer = skeletonAnimator.GetComponent<Spine.Unity.SkeletonRenderer>();
		follower.bone = skeleton.Bones.Find(x => x.Data.name == "Muzzle");
		follower.boneName = "Muzzle";

		// weaponAnimatinoSets needs at least five entries. Their order must match the indices in
		// OnWeaponChanged: 0 pistols, 1 shotgun, 2 gatling, 3 bow, 4 launcher.
		weaponAnimatinoSets[0].weapon = Definitions.weapon("dual_pistols");
		weaponAnimatinoSets[1].weapon = Definitions.weapon("shotgun");
		weaponAnimatinoSets[2].weapon = Definitions.weapon("gatling");
		weaponAnimatinoSets[3].weapon = Definitions.weapon("bone_bow");
		weaponAnimatinoSets[4].weapon = Definitions.weapon("launcher");

		foreach (WeaponAnimationSet set in weaponAnimatinoSets)
		{
			setDictionary[set.weapon.id] = set;
		}

		currentSet = weaponAnimatinoSets[0];

	}

	/// <summary>
	/// Also runs on revive, so it fully restores health, speed, facing, input and the collider.
	/// Example: janeHealth 10, healthAdd 2 and a HEALTH buff of 3 give a maximum of 15, and health
	/// refills to 15. Speed is janeSpeed times (1 + MOVING_SPEED), so a buff of 0.1 gives 1.1 times
	/// the base speed.
	/// </summary>
	private void InitializeCharacter() {

		real_max_health = Definitions.game.janeHealth + PersistantData.Data.healthAdd + (int)buffs[CostumeBuffDefinition.Type.HEALTH];
		currentHealth = real_max_health;
		moveSpeed = Definitions.game.janeSpeed * (1.0f + buffs[CostumeBuffDefinition.Type.MOVING_SPEED]);
		flipDirection = 1;
		state	|= State.Alive;
		AddState(oldState);
		ToggleInput(true);
		_selfCollider.enabled = true;
		OnWeaponChanged(currentWeapon);
		state	|= State.Initialized;
	}
	
	
	/// <summary>
	/// Hooks the player handlers to global request events only when the base subscription succeeds.
	/// Unsubscribe removes the same eight handlers, so an entry added here needs a matching removal
	/// there.
	/// </summary>
	public override bool Subscribe ()
	{
		if (base.Subscribe ()) {
			GlobalEventManager.Events.weaponSwitched		+= OnWeaponChanged;
			GlobalEventManager.Events.requestMeleeAttack	+= TryMeleeAttack;
			GlobalEventManager.Events.requestCurrentWeaponAttack+= TryShoot;
			GlobalEventManager.Events.requestWeaponSwitch   += NextWeapon;
			GlobalEventManager.Events.requestMovement       += CommandMove;
			GlobalEventManager.Events.requestPowerUse       += ActivatePower;
			GlobalEventManager.Events.toggleInput           += ToggleInput;
			GlobalEventManager.Events.requestPlayerRevive	+= Revive;
			return true;
		}
		return false;
	}
	
	

	public override bool Unsubscribe ()
	{
		if (base.Unsubscribe ()) {
			GlobalEventManager.Events.weaponSwitched		-= OnWeaponChanged;
			GlobalEventManager.Events.requestMeleeAttack	-= TryMeleeAttack;
			GlobalEventManager.Events.requestCurrentWeaponAttack-= TryShoot;
			GlobalEventManager.Events.requestWeaponSwitch	-= NextWeapon;
			GlobalEventManager.Events.requestMovement       -= CommandMove;
			GlobalEventManager.Events.requestPowerUse       -= ActivatePower;
            GlobalEventManager.Events.toggleInput           -= ToggleInput;
			GlobalEventManager.Events.requestPlayerRevive	-= Revive;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns true and does nothing else while the Alive flag is clear. Otherwise it runs
	/// movement, modifier timers, weapons and cooldowns, then clamps the position, and returns
	/// false.
	/// </summary>
	public bool UpdatePC ()
	{
		if(!state.Has(State.Alive)) {
			return true;
		}
		
		UpdateMovement();
		status.AdvanceModifiers(Time.deltaTime);
		UpdateLogic();
		UpdateBoundaries();
		
		return false;
	}

	/// <summary>
	/// moveDirection is set by ReceiveControl and consumed by UpdateMovement, and it is reset here.
	/// Held arrow keys or repeated movement events are therefore needed to keep walking. If no
	/// direction was requested this frame, the idle trigger is set.
	/// </summary>
	public bool LateUpdatePC()
	{
		if (!state.Has(State.Alive))
		{
			return true;
		}

		if (moveDirection == 0)
		{
			IdleAnimation();
		}

		moveDirection = 0;
		
		return false;
	}

	public void IdleAnimation()
	{
		if (state.Has(State.Alive))
		{
			selfAnimator.SetTrigger("idle");
		}
	}

	public void WalkAnimation()
	{
		selfAnimator.SetBool("walk", true);
	}

	/// <summary>
	/// Odd counts select variation 1 and even counts variation 0. For example, the first shot after
	/// start sets 1 and the second sets 0.
	/// </summary>
	public void WalkShootAnimation()
	{
		_shotCount++;
		
		if (_shotCount % 2 == 0)
		{
			selfAnimator.SetInteger("shootVariation", 0);
		}
		else
		{
			selfAnimator.SetInteger("shootVariation", 1);
		}

		selfAnimator.SetTrigger("shoot");
	}

	public void ShootAnimation()
	{
		_shotCount++;
		if (_shotCount % 2 == 0)
		{
			selfAnimator.SetInteger("shootVariation", 0);
		}
		else
		{
			selfAnimator.SetInteger("shootVariation", 1);
		}

		selfAnimator.SetTrigger("shoot");
	}

	/// <summary>
	/// Clears moveDirection as well as the walk bool, so the rest of this frame's UpdateMovement
	/// does not walk during the kick.
	/// </summary>
	public void KickAnimation()
	{
		moveDirection = 0;

		selfAnimator.SetBool("walk", false);
		
		selfAnimator.SetTrigger("kick");
	}
	
	public void ShakeAnimation()
	{
		moveDirection = 0;

		selfAnimator.SetBool("walk", false);
		
		selfAnimator.SetTrigger("shake");
	}
	
	public void WoundAnimation()
	{
		selfAnimator.SetTrigger("wound");
	}

	public void DeathAnimation()
	{
		selfAnimator.SetBool("walk", false);
		selfAnimator.SetTrigger("death");
	}

	/// <summary>
	/// Maps the weapon id to the animator's "set" blend value using the same indices as
	/// InitializeAnimations. An id outside the five known ones passes -1.
	/// </summary>
	private void OnWeaponChanged(Weapon weapon)
	{
		int set = -1;
		
		switch (weapon.definition.id)
		{
			case "dual_pistols":
				set = 0;
				break;
			case "shotgun":
				set = 1;
				break;
			case "gatling":
				set = 2;
				break;
			case "bone_bow":
				set = 3;
				break;
			case "launcher":
				set = 4;
				break;
			default:
				break;
		}

		selfAnimator.SetFloat("set", set);
		
		IdleAnimation();
	}
    
    /// <summary>
    /// Keeps the Controllable flag and the pushed inputState in step. ReceiveControl and keyboard
    /// handling ignore everything while the flag is clear.
    /// </summary>
    public void ToggleInput(bool enabled)
    {
        if (enabled)
        {
            state |= State.Controllable;
	        AddState(inputState);
        }
        else
        {
	        state &= ~State.Controllable;
	        RemoveState(inputState);
        }
    }
    
	public void RegisterAttachPoint (SwarmAttachPoint point)
	{
		swarmAttachPoints.Add(point);
	}
	
	public bool hasOccupiedAttachPoint {
		get {
			foreach (SwarmAttachPoint point in swarmAttachPoints) {
				if (point.occupied)
					return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Returns a random unoccupied point whose identity matches point_id, chosen from a list
	/// rebuilt on every call.
	/// </summary>
	public SwarmAttachPoint FindEmptyAttachPoint (string point_id)
	{
		if (_filterResult != null)
		{
			_filterResult.Clear();
		}

		_filterResult = swarmAttachPoints.FindAll(x => x.identity == point_id && !x.occupied);
		
		return _filterResult.GetRandom();
	}
	
	private void DetachRandomSwarmer ()
	{
		SwarmAttachPoint point = FindOccupiedAttachPoints.GetRandom();
		if (point)
		{
			point.attached_enemy.ReceiveDamage(
				new GenericDamage(transform.position, Definitions.game.shakeDamage, string.Empty), 1f);
		}
	}

	/// <summary>
	/// Walks the list from the end. Each attached enemy receives shakeDamage from the player's
	/// position with a modifier of 1.
	/// </summary>
	private void DetachAllSwarmers ()
	{
		for (int i = swarmAttachPoints.Count - 1; i >= 0; i--)
		{
			if (swarmAttachPoints[i].attached_enemy) {
				swarmAttachPoints[i].attached_enemy.ReceiveDamage(
					new GenericDamage(transform.position, Definitions.game.shakeDamage, string.Empty), 1f);
			}
		}
	}
	
	public SwarmAttachPoint[] FindOccupiedAttachPoints {
		get { return swarmAttachPoints.FindAll(x => x.occupied).ToArray(); }
	}

	/// <summary>
	/// The setter clamps to 0..maxHealth and then reports both the value and its ratio to the
	/// maximum. Example: setting 12 with a maximum of 10 stores 10 and reports 1. Setting 7 reports
	/// 0.7.
	/// </summary>
	public int currentHealth {
		get {
			return _currentHealth;
		}
		set {
			_currentHealth = Mathf.Clamp (value, 0, maxHealth);
			GlobalEventManager.Events.healthChanged (_currentHealth, Mathf.Clamp01 ((float)_currentHealth / (float)maxHealth));
		}
	}
	
	public int maxHealth {
		get {
			return real_max_health;
		}
	}
	
	/// <summary>
	/// Damage is the source damage times the status damage-taken factor, the modifier and a random
	/// 0.7–1.3 roll. It is floored and then scaled by (1 − DAMAGE_REDUCTION_PERCENT), and the cast
	/// truncates the result. Example: 10 × 1 × 1 × 1.24 = 12.4, floored to 12, times 0.8 = 9.6,
	/// which becomes 9. Results of 0 or less change nothing.
	/// </summary>
	public void ReceiveDamage (IDamageInflicter source, float modifier = 1)
	{
		float raw_damage = source.damage * status.receicedDamage * modifier * UnityEngine.Random.Range(0.7f, 1.3f);
		int damage_amount = (int)(Mathf.FloorToInt (raw_damage)*(1-buffs[CostumeBuffDefinition.Type.DAMAGE_REDUCTION_PERCENT]));
		if (damage_amount > 0) {
			currentHealth -= damage_amount;
			DataLoader.Data.sessionData.healthAmountLost += damage_amount;
			PersistantData.Data.current.totalDamage += damage_amount;

			ScreenEffects.instance.set_bloodied(1f);
			Bleed("spatter");
			
			if (state.Has(State.Alive))
			{
				Audio.play_pitched("JaneMoan", UnityEngine.Random.Range(1.1f, 1.12f));
				WoundAnimation();
			}
		
			// Tracks the lowest health reached in the current session. The clamp in currentHealth
			// means it never records a value below 0.
			if (currentHealth < PersistantData.Data.current.minHP) {
				PersistantData.Data.current.minHP = currentHealth;
			}
			
			// "OUCH!" appears only when the hit was survived. Reaching 0 goes to Die instead.
			if (currentHealth <= 0) {
				Die();
				
				return;
			} else {
				GlobalEventManager.Events.requestMessageDisplay("OUCH!", Color.red, _selfTransform, true);
			}
		}
	}

	/// <summary>
	/// The amount is scaled down by 10. UpdateMovement then spends knockback_left until its sign
	/// stops matching knockback_loss, which takes the push's sign.
	/// </summary>
	public void ReceiveKnockback (float amount, Vector3 source_pos, bool isMorphed)
	{
		float side = (_selfTransform.position.x - source_pos.x);
		float sign = Mathf.Sign (side);
		knockback_left += (amount*sign)/10.0f;
		if (knockback_left > 0)
			knockback_left = -knockback_left;
		knockback_loss = Mathf.Abs(knockback_loss) * Mathf.Sign(knockback_left);
	}
	
	
	
	#region IPickupResolver Members
	
	/// <summary>
	/// Returns whether the pickup was consumed. Power-ups and any unlisted kind are always refused,
	/// and ammo counts as taken only when PickupAmmo returns a positive amount.
	/// </summary>
	public bool OnPickup (Pickup what)
	{
		switch (what.kind) {
		case Pickup.Kind.ammo:
			return (PickupAmmo ((WeaponDefinition)what.definition, what.amount) > 0);
		case Pickup.Kind.health:                
                return PickupHealth(what.amount);
		case Pickup.Kind.powerup:
			return false;
		case Pickup.Kind.gold:
			return PickupGold(what.amount);
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Refuses at full health. The setter caps the gain, but the session statistic records the full
	/// amount: at 8/10, picking up 5 leaves 10 health and adds 5 to the statistic.
	/// </summary>
	private bool PickupHealth(int amount) {
		if (currentHealth >= maxHealth) return false;
		currentHealth += amount;
		DataLoader.Data.sessionData.healthAmoutPickedUp += amount; 
		return true;
	}
	
	private bool PickupGold (int amount)
	{
		// GOLD_PER_KILL_INCREASE is stored as a raw amount, not divided by 100. A buff of 1
		// doubles gold: 10 × (1 + 1) = 20. The cast truncates fractional results.
		amount = (int)(amount*(1 + buffs[CostumeBuffDefinition.Type.GOLD_PER_KILL_INCREASE]));
		PersistantData.Data.current.EarnGold (amount);
		
		return true;
	}
	#endregion
	
	#region IStatusShooter implementation
	
	/// <summary>
	/// Created lazily on first access, so any caller of status works even before Start.
	/// </summary>
	public Status status {
		get {
			if (_status == null) {
				_status = new Status (this);
			}
			return _status;
		}
	}
	
	/// <summary>
	/// Maps each indicator resource name to the single instance spawned for it. This keeps one
	/// visible indicator per indicator name, however many modifiers share it.
	/// </summary>
	Dictionary<string, GameObject> _modifier_doodad_lookup = new Dictionary<string, GameObject> ();

	private GameObject _present_modifier_doodad (ModifierDefinition definition)
	{
		if (definition.indicator == string.Empty)
			return null;

		GameObject go = null;
		_modifier_doodad_lookup.TryGetValue (definition.indicator, out go);		
		return go;
	}
	
	public void OnModifierGained (Modifier modifier)
	{
		try_spawn_modifier_indicator (modifier.definition);
	}
	
	public void OnModifierLost (Modifier modifier)
	{
		try_despawn_modifier_indicator (modifier.definition);
	}
	
	/// <summary>
	/// The player is never immune to any modifier.
	/// </summary>
	public bool Immune (ModifierDefinition def)
	{
		return false;
	}
	#endregion
	
	/// <summary>
	/// Does nothing for an empty indicator or one that is already shown. Otherwise it loads the
	/// prefab through ResourceManager, parents it at the player's local origin and records it for
	/// later removal.
	/// </summary>
	void try_spawn_modifier_indicator (ModifierDefinition definition)
	{
		if (definition.indicator == string.Empty)
			return;

		GameObject go = _present_modifier_doodad (definition);
		if (go) {
			return;
		}
		GameObject template = ResourceManager.get_resource (definition.indicator, ResType.prefab) as GameObject;
		GameObject inst = GameObject.Instantiate (template);
		inst.transform.parent = _selfTransform;
		inst.transform.localPosition = Vector3.zero;
		_modifier_doodad_lookup.Add (definition.indicator, inst);
	}
	
	/// <summary>
	/// Destroys the indicator instance and removes its lookup entry, so a later gain can spawn a
	/// new one.
	/// </summary>
	void try_despawn_modifier_indicator (ModifierDefinition definition)
	{
		if (definition.indicator == string.Empty)
			return;

		GameObject go = _present_modifier_doodad (definition);
		if (go) {
			GameObject.Destroy (go);
			_modifier_doodad_lookup.Remove (definition.indicator);
		}
	}
	
	/// <summary>
	/// Costume buff totals. Every key is zeroed in InitializeCostumeBuffs before use, so lookups
	/// elsewhere find an entry. Per-weapon and per-power dictionaries also hold the extra keys
	/// "kick" and "revive".
	/// </summary>
	public Dictionary<CostumeBuffDefinition.Type, float>	buffs = new Dictionary<CostumeBuffDefinition.Type, float>();
	public Dictionary<string, float>	weaponDamageBuffs = new Dictionary<string, float>();
	public Dictionary<string, float>	weaponFireRateBuffs = new Dictionary<string, float>();
	public Dictionary<string, float>	powerCooldownBuffs = new Dictionary<string, float>();
	public Dictionary<string, float>	powerDamageBuffs = new Dictionary<string, float>();
	private List<string> _weapons;
	private List<string> _powers;
	
	/// <summary>
	/// Rebuilds every buff total from zero, then adds the selected costume's current-level buffs.
	/// If the costume is not in the owned costume data, all buffs stay 0.
	/// </summary>
	public void InitializeCostumeBuffs() {
		PersistantData.CostumeData costume;
		if (PersistantData.Data.costumes.TryGetValue(PersistantData.Data.selectedCostume, out costume))
		{
			costume = PersistantData.Data.costumes[PersistantData.Data.selectedCostume];
		}

		buffs.Clear();
		weaponDamageBuffs.Clear();
		weaponFireRateBuffs.Clear();
		powerDamageBuffs.Clear();
		powerCooldownBuffs.Clear();
		
		// Seeds every enum value, every weapon and power id, and the "kick" and "revive" keys with
		// 0. The += lines below read the existing entry first, so a key missing here, such as an
		// unknown targetId, would throw KeyNotFoundException.
		foreach (CostumeBuffDefinition.Type type in Enum.GetValues(typeof(CostumeBuffDefinition.Type))) {
			buffs[type] = 0f;
		}

		foreach (WeaponDefinition weapon in Definitions.all_weapons) {
			weaponDamageBuffs[weapon.id] = 0f;
			weaponFireRateBuffs[weapon.id] = 0f;
		}

		foreach (PowerDefinition power in Definitions.powers.definitions) {
			powerDamageBuffs[power.id] = 0f;
			powerCooldownBuffs[power.id] = 0f;
		}

		weaponDamageBuffs["kick"] = 0f;
		weaponFireRateBuffs["kick"] = 0f;
		powerDamageBuffs["revive"] = 0f;
		powerCooldownBuffs["revive"] = 0f;
		
		// Separate key lists, so the loops below iterate a list of their own while writing into
		// the dictionaries.
		_weapons = new List<string>(weaponDamageBuffs.Keys);
		_powers = new List<string>(powerDamageBuffs.Keys);
		// Most buff amounts are percentages scaled by 0.01: 15 becomes 0.15. HEALTH and
		// GOLD_PER_KILL_INCREASE are added unscaled. Any type without a case throws
		// ArgumentOutOfRangeException.
		if (costume != null && costume.currentLevel.buffs.Count>0) {
			foreach (CostumeBuffDefinition buff in costume.currentLevel.buffs) {
				switch (buff.type) {
					case CostumeBuffDefinition.Type.NONE:
						buffs[buff.type] += buff.amount * 0.01f;
						break;
					case CostumeBuffDefinition.Type.MOVING_SPEED:
						buffs[buff.type] += buff.amount * 0.01f;
						break;
					case CostumeBuffDefinition.Type.HEALTH:
						buffs[buff.type] += buff.amount;
						break;
					case CostumeBuffDefinition.Type.FIRE_RATE_GENERAL:
						foreach (string v in _weapons) {
							weaponFireRateBuffs[v] += buff.amount * 0.01f;
						}
						break;
					case CostumeBuffDefinition.Type.FIRE_RATE_SPECIFIC_WEAPON:
						weaponFireRateBuffs[buff.targetId] += buff.amount * 0.01f;
						break;
					case CostumeBuffDefinition.Type.DAMAGE_OVERALL_PERCENT:
						foreach (string v in _weapons) {
							weaponDamageBuffs[v] += buff.amount * 0.01f;
						}
						foreach (string v in _powers) {
							powerDamageBuffs[v] += buff.amount * 0.01f;
						}
						break;
					case CostumeBuffDefinition.Type.DAMAGE_SPECIFIC_WEAPON_PERCENT:
						weaponDamageBuffs[buff.targetId] += buff.amount * 0.01f;
						break;
					case CostumeBuffDefinition.Type.DAMAGE_REDUCTION_PERCENT:
						buffs[buff.type] += buff.amount * 0.01f;
						break;
					case CostumeBuffDefinition.Type.BOSS_DAMAGE:
						buffs[buff.type] += buff.amount * 0.01f;
						break;
					case CostumeBuffDefinition.Type.GOLD_PER_KILL_INCREASE:
						buffs[buff.type] += buff.amount;
						break;
					case CostumeBuffDefinition.Type.GOLD_DROP_CHANCE:
						buffs[buff.type] += buff.amount * 0.01f;
						break;
					case CostumeBuffDefinition.Type.KICK_DAMAGE_PERCENT:
						weaponDamageBuffs["kick"] += buff.amount * 0.01f;
						break;
					case CostumeBuffDefinition.Type.KICK_RATE_PERCENT:
						weaponFireRateBuffs["kick"] += buff.amount * 0.01f;
						break;
					case CostumeBuffDefinition.Type.DAMAGE_SPECIFIC_POWER_PERCENT:
						powerDamageBuffs[buff.targetId] += buff.amount * 0.01f;
						break;
					case CostumeBuffDefinition.Type.DAMAGE_OVERALL_WEAPON_PERCENT:
						foreach (string v in _weapons) {
							weaponDamageBuffs[v] += buff.amount * 0.01f;
						}
						break;
					case CostumeBuffDefinition.Type.DAMAGE_OVERALL_POWER_PERCENT:
						foreach (string v in _powers) {
							powerDamageBuffs[v] += buff.amount * 0.01f;
						}
						break;
					case CostumeBuffDefinition.Type.REVIVE_DAMAGE_PERCENT:
						powerDamageBuffs["revive"] += buff.amount * 0.01f;
						break;
					case CostumeBuffDefinition.Type.COOLDOWN_REDUCTION_OVERALL_POWER_PERCENT:
						foreach (string v in _powers) {
							powerCooldownBuffs[v] += buff.amount * 0.01f;
						}
						break;
					
					case CostumeBuffDefinition.Type.COOLDOWN_REDUCTION_SPECIFIC_POWER_PERCENT:
						powerCooldownBuffs[buff.targetId] += buff.amount * 0.01f;
						break;
					
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

	}

	/// <summary>
	/// Counts the use in both the persistent and the session records, then applies each effect of
	/// the power's current level. Enemy modifiers reach every Enemy within 20 units of the current
	/// set's first muzzle point. Prefabs spawn at the player's x and height 5. ReviveBlast then
	/// runs after every power.
	/// </summary>
	private void ActivatePower (PersistantData.PowerData data)
	{
		PersistantData.Data.powers[data.id].used ++;
		PersistantData.Data.current.powerUsed[data.id] ++;
		
		foreach (PowerEffect effect in data.definition.levels[data.level].effects) {
			switch (effect.do_what) {
				case PowerDoesWhat.modifier_to_self:
					Modifier.Attach(this, (ModifierDefinition) effect.modifier_id, effect.modifier_duration, effect.modifier_level);
					break;
				case PowerDoesWhat.modifier_to_enemies:
					Collider[] enemy_cols = Physics.OverlapSphere (this.currentSet.muzzlePoints[0].position, 20.0f, Enemy.LAYER);
					foreach (Collider col in enemy_cols) {
						Enemy enemy = col.gameObject.GetComponent<Enemy>();
						if (enemy) {
							Modifier.Attach (enemy, (ModifierDefinition) effect.modifier_id, effect.modifier_duration, effect.modifier_level);
						}
					}
					break;
				case PowerDoesWhat.spawn_prefab:
					GameObject prefab = ResourceManager.get_resource(effect.prefab_to_spawn) as GameObject;
					Level.current.instantiate_to_tray(prefab, this.transform.localPosition.x, 5.0f);
					break;
			}
		}
        ReviveBlast();
        GlobalEventManager.Events.powerUsed (data.id);
	}

	/// <summary>
	/// Both tutorial handlers remove themselves from levelTimeStarted, so each hint is requested at
	/// most once per registration.
	/// </summary>
	private void OnLevelStartedSwitch()
	{
		GlobalEventManager.Events.requestTutorialStep(TutorialStep.Switch);
		GlobalEventManager.Events.levelTimeStarted -= OnLevelStartedSwitch;
	}

	private void OnLevelStartedPower()
	{
		GlobalEventManager.Events.requestTutorialStep(TutorialStep.UsePower);
		GlobalEventManager.Events.levelTimeStarted -= OnLevelStartedPower;
	}
	
	/// <summary>
	/// Adds each selected weapon the player owns, then equips the first. At least one selected
	/// weapon must be owned, or arsenal[0] throws. At most one tutorial hint is queued: the switch
	/// hint when there are two or more weapons, otherwise the power hint.
	/// </summary>
	private void InitializeWeapons() {
		foreach (string t in PersistantData.Data.selectedWeapons) {
			PersistantData.WeaponData owned;
			if (!String.IsNullOrEmpty(t) && PersistantData.Data.weapons.TryGetValue(t, out owned)) {
				TryAddToArsenal((WeaponDefinition)t, PersistantData.Data.weapons[t].level);
			}
		}
		SelectWeaponFromArsenal (arsenal[0]);

		if (arsenal.Count > 1 && !PersistantData.Data.tutorialSteps.Has(TutorialStep.Switch))
		{
			GlobalEventManager.Events.levelTimeStarted += OnLevelStartedSwitch;
		} else if (PersistantData.Data.hasPower && !PersistantData.Data.tutorialSteps.Has(TutorialStep.UsePower)) {
			GlobalEventManager.Events.levelTimeStarted += OnLevelStartedPower;
		}
	}
	
	
	/// <summary>
	/// Tops up a weapon that is not in the arsenal through its persistent data, or an arsenal
	/// weapon through its in-game count. Either way the result is capped at the maximum. The
	/// requested amount is returned rather than the amount added: at 95/100, a pickup of 10 adds 5
	/// and returns 10. A full weapon returns 0.
	/// </summary>
	public int PickupAmmo (WeaponDefinition	def, int amount) {

		int id = GetWeaponIdFromArsenal (def);
		if (id == -1) {
	        if (PersistantData.Data.weapons[def.id].ammo >= PersistantData.Data.weapons[def.id].max_ammo)
	            return 0;
	        if (PersistantData.Data.weapons[def.id].ammo + amount <= PersistantData.Data.weapons[def.id].max_ammo){
	            PersistantData.Data.weapons[def.id].ammo += amount;
	        }
	        else {
	            PersistantData.Data.weapons[def.id].ammo += PersistantData.Data.weapons[def.id].max_ammo - PersistantData.Data.weapons[def.id].ammo;
	        }
		} else {
	        if (arsenal[id].current_ammo_count >= arsenal[id].level_def.max_ammo)
	            return 0;
	        if (arsenal[id].current_ammo_count + amount <= arsenal[id].level_def.max_ammo){
	            arsenal[id].current_ammo_count += amount;
	        }
	        else {
	            arsenal[id].current_ammo_count += arsenal[id].level_def.max_ammo - arsenal[id].current_ammo_count;
	        }
		}
		
		return amount;
	}

	/// <summary>
	/// A duplicate definition is not added twice. It gives 10 ammo to the existing entry instead.
	/// </summary>
	private void TryAddToArsenal (WeaponDefinition def, int level) {
		int id = GetWeaponIdFromArsenal (def);
		if (id == -1) {
			arsenal.Add (new Weapon (def, level));
		} else {
			PickupAmmo (def, 10);
		}
	}		
	
	/// <summary>
	/// Order of the weapon cycle used by NextWeapon. Each definition appears at most once, as
	/// TryAddToArsenal ensures.
	/// </summary>
	public readonly List<Weapon> arsenal = new List<Weapon> ();
	
	private void SelectWeaponByType (WeaponDefinition def) {
		int id = GetWeaponIdFromArsenal (def);
		if (id == -1)
			return;

		if (currentWeapon == arsenal[id])
			return;
		
		SelectWeaponFromArsenal (arsenal[id]);
	}

	/// <summary>
	/// After removal, id % Count selects the weapon that moved into the freed slot, or wraps to the
	/// first. Removing C from [A, B, C] at index 2 leaves a count of 2, so 2 % 2 = 0 selects A.
	/// </summary>
	private void TryRemoveWeaponFromArsenal (WeaponDefinition def) {
		int id = GetWeaponIdFromArsenal (def);
		
		if (id == -1)
			return;
		
		arsenal.RemoveAt (id);
		
		// if this was current, next! (if empty make it null.)
		if (currentWeapon.definition == def) {
			if (arsenal.Count > 0) {
				SelectWeaponFromArsenal (arsenal[id % arsenal.Count]);
			} else {
				currentWeapon = null;
			}
		}
	}
	
	private int GetWeaponIdFromArsenal (WeaponDefinition def) {
		for (int i = 0; i < arsenal.Count; i++) {
			if (arsenal[i].definition == def)
				return i;
		}
		
		return -1;
	}
	
	
	/// <summary>
	/// Cycles to the next weapon and wraps at the end. With one weapon, id1 and id2 are both 0 and
	/// nothing changes. If the current weapon is not found, id1 is -1 and the first weapon is
	/// chosen.
	/// </summary>
	private void NextWeapon () {
		int id1 = GetWeaponIdFromArsenal (currentWeapon.definition);
		int id2 = id1 + 1;
		
		if (id2 >= arsenal.Count)
			id2 = 0;
		
		if (id1 == id2) {
			// don't bother, there's no other weapon in arsenal
			return;
		}
		
		Weapon nextOne = arsenal[id2];
		SelectWeaponFromArsenal (nextOne);
	}
	
	/// <summary>
	/// Stops a running automatic weapon so its looping sound ends, then equips the new weapon. It
	/// also resets the shot cooldown and reports 0 to the cooldown display, so the new weapon can
	/// fire at once.
	/// </summary>
	public void SelectWeaponFromArsenal (Weapon in_arsenal) {
		if (currentWeapon != null && currentWeapon.is_firing)
			StopAutoFire();
			currentWeapon = in_arsenal;
		if (!_mute) {
			Audio.play (currentWeapon.definition.select_sound);
			GlobalEventManager.Events.weaponSwitched (currentWeapon);
		} 
		shoot_cooldown_left = 0;
		GlobalEventManager.Events.weaponCooldownChanged (0);
	}

	
	
	
	/// <summary>
	/// Ignored while alive. The blast, animator trigger and InitializeCharacter restore full
	/// health, input, collider and flags, and the blackness overlay is cleared.
	/// </summary>
	private void Revive () {
		if (state.Has(State.Alive)) {
			return;
		}
		ReviveBlast();
		selfAnimator.SetTrigger("revive");

		InitializeCharacter();
		ScreenEffects.instance.blackness = 0f;
		GlobalEventManager.Events.playerRevived();
	}

	/// <summary>
	/// Counts deaths for the lifetime of this object and decides between the revive screen and the
	/// final death screen.
	/// </summary>
	private int _deathCount;
	
	/// <summary>
	/// Setting state to None clears Controllable and the other flags along with Alive, so input and
	/// per-frame updates stop at once. Example: with maxReviveCount 1, the first death offers a
	/// revive and the second shows the objective death screen.
	/// </summary>
	private void Die ()
	{
		if (!state.Has(State.Alive)) {
			return;
		}

        _deathCount++;
        state = State.None;
		_selfCollider.enabled = false;
		DeathAnimation();
		Audio.play ("JaneDie");
		ScreenEffects.instance.blackness = 1.0f;
		GlobalEventManager.Events.playerDied ();
		GlobalEventManager.Events.requestMessageDisplay ("R.I.P.", new Color(0.5f, 0.0f, 1.0f, 1.0f), _selfTransform, false);

        if (_deathCount <= Definitions.game.maxReviveCount)
        {
            GlobalEventManager.Events.requestReviveScreen();
        }
        else
        {
            GlobalEventManager.Events.requestObjectiveScreen(ObjectiveScreenView.State.Death);
        }
	}
	
	/// <summary>
	/// Z and the arrows use GetKey, so they repeat every frame while held. X, Q and H use
	/// GetKeyDown and act once per press. H heals by janeHealth through PickupHealth, which caps
	/// the result at the maximum.
	/// </summary>
	public void ProccessKeyboardInput ()
	{
		if (!state.Has(State.Controllable)) {
			return;
		}
		
		if (UnityEngine.Input.GetKey (KeyCode.Z)) {
			ReceiveControl (Controls.fire, 1);
		}
		if (UnityEngine.Input.GetKeyDown (KeyCode.X)) {
			ReceiveControl (Controls.kick, 1);
		}
		if (UnityEngine.Input.GetKeyDown (KeyCode.Q)) {
			ReceiveControl (Controls.change_weapon, 1);
		}
		if (UnityEngine.Input.GetKeyDown (KeyCode.H)) {
			this.PickupHealth (Definitions.game.janeHealth);
		}
		if (UnityEngine.Input.GetKey (KeyCode.LeftArrow)) {
			ReceiveControl (Controls.move_horizontal, -1);
		}
		if (UnityEngine.Input.GetKey (KeyCode.RightArrow)) {
			ReceiveControl (Controls.move_horizontal, 1);
		}
	}
	
	#region IControlsReceiver
	/// <summary>
	/// Every control is dropped while Controllable is clear. Movement only records a direction and
	/// the Walking flag, and UpdateMovement acts on it later in the frame. The powerup control does
	/// nothing here.
	/// </summary>
	public void ReceiveControl (Controls control, int amount)
	{
		if (!state.Has(State.Controllable)) {
			return;
		}
		switch (control) {
		case Controls.move_horizontal:
			this.moveDirection = amount;
                state |= State.Walking;
			break;
		case Controls.fire:
			TryShoot();
			break;
		case Controls.kick:
			TryMeleeAttack();
			break;
		case Controls.change_weapon:
			NextWeapon();
			break;
		case Controls.powerup:
			break;
		}
	}
	#endregion

	/// <summary>
	/// The move_speed status value acts as a percentage: base speed 5 with a status of 100 gives 5
	/// units per second, and with 50 gives 2.5.
	/// </summary>
	private float _currentMoveSpeed
	{
		get { return moveSpeed * (status[ModifierType.move_speed] * 0.01f); }
	}

	private int _flipDirection = 1;
	/// <summary>
	/// The setter mirrors the skeleton through FlipX, so skeleton must already be assigned.
	/// Positive values face right and any other value faces left.
	/// </summary>
	public int flipDirection
	{
		get { return _flipDirection; }
		set
		{
			_flipDirection = value;
			if (_flipDirection > 0)
			{
				skeleton.FlipX = false;
			}
			else
			{
				skeleton.FlipX = true;
			}
		}
	}

	private void CommandMove (Movement movement) {
		ReceiveControl(Controls.move_horizontal, (int)movement);
	}

	public MoveResult last_move_result { get; protected set; }
	
	public bool blocked_left  { get { return _leftblock > 0; } }
	public bool blocked_right { get { return _rightblock > 0; } }

	/// <summary>
	/// Returns 0 when modifiers forbid movement, during knockback, or when blocked toward the move
	/// side. Otherwise it returns the facing direction. Distance per frame is per_second ×
	/// deltaTime × flipDirection: 5 units per second at 0.02 s is 0.1 units. With ignore_blocking,
	/// a blocked move is recorded as trampled and the player's collider is disabled.
	/// </summary>
	public virtual int TryMove (float per_second, bool ignore_blocking = false)
	{
		if (status[ModifierType.can_move] <= 0) {
			return 0;
		}
		if (under_knockback_effect)
			return 0;
		// try collision, and trample if possible
		float actual_speed = per_second * Time.deltaTime * flipDirection;
		
		// moved, blocked, trampled, or none
		last_move_result = MoveResult.moved;
		// Blocking is checked only on the side the step heads toward, so the player can always
		// walk away from a blocker.
		if ((actual_speed > 0 && blocked_right) || (actual_speed < 0 && blocked_left)) {
			if (ignore_blocking) {
				// yeah it's moving through blockers!
				last_move_result = MoveResult.trampled;
                GetComponent<Collider>().enabled = false;

            } else {
				last_move_result = MoveResult.blocked;
				return 0;
			}
		}
		
		
		_selfTransform.Translate(new Vector3(actual_speed, 0, 0));
		if (actual_speed != 0f)
		{
			WalkAnimation();
		}
		return flipDirection;
	}

	private float moveSpeed;
	
	private int moveDirection;
	
	/// <summary>
	/// Knockback is applied first and decays until knockback_left and knockback_loss differ in
	/// sign, at which point it snaps to 0. Walking is then refused beyond the level's ends at x = 0
	/// and x = levelDescriptor.length. At those edges and when no direction was requested, the walk
	/// animation and Walking flag are cleared.
	/// </summary>
	protected void UpdateMovement ()
	{
		if (under_knockback_effect) {
			_selfTransform.Translate (new Vector3(knockback_left*Time.deltaTime, 0, 0));
			knockback_left -= Time.deltaTime*knockback_loss;
			if (Mathf.Sign (knockback_left*knockback_loss) < 0)
				knockback_left = 0;
		}
		
		if (moveDirection != 0) {
			flipDirection = moveDirection;
			if ((moveDirection > 0 && _selfTransform.position.x >= Level.current.levelDescriptor.length
			|| (moveDirection < 0 && _selfTransform.position.x <= 0.0f)))
			{
				selfAnimator.SetBool("walk", false);
				state &= ~State.Walking;
				return;
			}

			TryMove (_currentMoveSpeed);
			return;
		}
		
		selfAnimator.SetBool("walk", false);
		state &= ~State.Walking;
		return;
	}
	
	/// <summary>
	/// Counters set to 2 by trigger contacts and lowered by one per MovementBlockerChecker call. A
	/// side stays blocked while its counter is above 0, so blocking lapses two checks after the
	/// last contact.
	/// </summary>
	private int _leftblock;
	private int _rightblock;

	/// <summary>
	/// Does nothing for an empty id or when the effects limiter refuses. Bleeding points are found
	/// once and cached, and the effect is mirrored to match facing.
	/// </summary>
	public void Bleed(string effect_id)
	{
		if (string.IsNullOrEmpty(effect_id))
		{
			return;
		}

		if (!EffectsLimiter.CanHasBeedSpots())
		{
			return;
		}
		
		if (bleedingPoints == null)
		{
			bleedingPoints = GetComponentsInChildren<BleedingPoint>();
		}
		
		BleedingPoint point = bleedingPoints.GetRandom();
		if (point == null) return;

		GameObject bled = Utility.create_new_effect(Definitions.effect(effect_id), point.transform.position, _flipDirection > 0);

	}
	
	float IShooter.damage_multiplier {
		get { return status.inflictedDamage; }
	}
	DamageModifier[]	IShooter.damage_modifiers {
		get { return null; }
	}
	
	/// <summary>
	/// Only the left edge is enforced here. Hitting it also cancels any remaining knockback, so the
	/// push cannot keep pressing against the wall.
	/// </summary>
	void UpdateBoundaries () {
		if (this.transform.position.x < 0) {
            this.transform.position = new Vector3(0, this.transform.position.y, this.transform.position.z);
            knockback_left = 0;
		}
	}

	/// <summary>
	/// Any knockback value other than 0 counts as active, which suspends TryMove.
	/// </summary>
	public bool under_knockback_effect {
		get { return Mathf.Abs(knockback_left) > float.Epsilon; }
	}

	private void UpdateLogic()
	{
		UpdateArsenal();
		UpdateShoot();
		UpdateKickCooldown();
	}
	
	/// <summary>
	/// Counts down by deltaTime times attack speed and is allowed to go below 0. Melee is ready
	/// while it is at or below 0. The reported ratio is left over kickCooldown: 1 of 2 seconds
	/// reports 0.5.
	/// </summary>
	internal float kick_cooldown_left = 0.0f;
	private void UpdateKickCooldown()
	{
		kick_cooldown_left -= Time.deltaTime*status.attackSpeed;
		GlobalEventManager.Events.meleeCooldownChanged(kick_cooldown_left / Definitions.game.kickCooldown);
	}
	
	/// <summary>
	/// An empty weapon clicks and shows "EMPTY!". Overheat or a can_attack modifier of 0 or less
	/// blocks quietly. Automatic weapons only start or keep their auto-fire state, and UpdateShoot
	/// does the actual shots. Others fire once if the cooldown has run out.
	/// </summary>
	private void TryShoot()
	{
		if (currentWeapon.current_ammo_count <= 0)
		{
			Audio.play(currentWeapon.definition.click_sound);
			GlobalEventManager.Events.requestMessageDisplay("EMPTY!", Color.red, null, true);
			return;
		}
		
		if (currentWeapon.overheated)
		{
			return;
		}
		
		if (status[ModifierType.can_attack] <= 0)
		{
			return;
		}
		
		if (currentWeapon.definition.automatic)
		{
			if (!currentWeapon.is_firing)
			{
				StartAutoFire();
			}
			
			// Clearing the flag is the keep-alive for auto-fire. UpdateShoot stops firing on any
			// update where no TryShoot has cleared it since the previous update, so holding fire
			// means calling TryShoot every frame.
			requestAutoFireStop = false;
		}
		else
		{
			if (shoot_cooldown_left > 0)
			{
				return;
			}

			Shoot();
		}
	}

	private void StartAutoFire()
	{
		Audio.play_ambient(currentWeapon.definition.autofire_sound);
		currentWeapon.is_firing = true;
	}

	private void StopAutoFire() {
		Audio.stop_ambient(currentWeapon.definition.autofire_sound);
		currentWeapon.is_firing = false;
	}
	
	bool requestAutoFireStop;
	
	/// <summary>
	/// While auto-firing, overheat or an empty weapon stop the fire and raise their events. A shot
	/// fires whenever the cooldown has elapsed, and the keep-alive flag is checked and then
	/// re-armed. The cooldown counts down by deltaTime times attack speed for all weapons. The
	/// display is updated only for weapons that show a cooldown and do not overheat.
	/// </summary>
	private void UpdateShoot()
	{
		if (currentWeapon == null) {
			return;
		}
		
		
		if (currentWeapon.definition.automatic && currentWeapon.is_firing) {
			if (currentWeapon.overheated) {
				GlobalEventManager.Events.requestMessageDisplay("HOT!", Color.red, null, true);
				StopAutoFire();
				GlobalEventManager.Events.weaponOverheated();
			}
			if (currentWeapon.current_ammo_count <= 0) {
				GlobalEventManager.Events.requestMessageDisplay("EMPTY!", Color.red, null, true);
				StopAutoFire();
				GlobalEventManager.Events.weaponEmpty();
			}
			if (currentWeapon.is_firing && shoot_cooldown_left <= 0) {
				Shoot();
			}
			if (requestAutoFireStop) {
				StopAutoFire();
			}
			requestAutoFireStop = true;
		}
		shoot_cooldown_left -= Time.deltaTime*status.attackSpeed;
		if (currentWeapon.definition.cooldown_display && !currentWeapon.definition.overheats) {
				GlobalEventManager.Events.weaponCooldownChanged (shoot_cooldown_left / currentWeapon.level_def.cooldown);
		}
	}
	
	/// <summary>
	/// Every weapon in the arsenal advances its own timers each frame, not just the equipped one.
	/// </summary>
	private void UpdateArsenal()
	{
		Weapon workingWeapon = null; 
		int count = arsenal.Count;
		for (int i = count -1; i>=0;i--)
		{
			workingWeapon = arsenal[i];
			workingWeapon.time_passed(Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Any attached swarmer turns the melee action into a shake that removes swarmers. Otherwise it
	/// is a kick. Both wait for the shared kick cooldown.
	/// </summary>
	private void TryMeleeAttack()
	{
		if (hasOccupiedAttachPoint)
		{
			if(kick_cooldown_left <= 0) Shake();
		} else if(kick_cooldown_left <= 0) Kick();
	}
	
	/// <summary>
	/// Seconds until the next shot. It may go negative, and a shot is allowed at 0 or below.
	/// </summary>
	float shoot_cooldown_left = 0.0f;
	// Old-generation name of the weapon cooldown ratio that weaponCooldownChanged reports.
	public float cooldown_gauge_0_to_1 { get { return shoot_cooldown_left / currentWeapon.level_def.cooldown; } }
	/// <summary>
	/// The cooldown is shortened by the fire-rate buff: 0.5 s with a 0.2 buff is 0.4 s. Automatic
	/// weapons spend fire_rate ammo per shot, others spend 1, and the count is floored at 0. After
	/// clip_size shots the cooldown becomes reload_time instead; a clip_size of -1 turns this off.
	/// </summary>
	private void Shoot() {
		shoot_cooldown_left = currentWeapon.level_def.cooldown * (1 - weaponFireRateBuffs[currentWeapon.definition.id]);

		currentWeapon.fired_since_last_reload++;

		if (currentWeapon.definition.automatic) {
			currentWeapon.current_ammo_count -= currentWeapon.level_def.fire_rate;
		} else {
			currentWeapon.current_ammo_count -= 1;
		}
		
		if (currentWeapon.current_ammo_count <= 0) {
			currentWeapon.current_ammo_count = 0;
			GlobalEventManager.Events.weaponEmpty();
		}
		
		if (currentWeapon.level_def.clip_size > -1 &&
			currentWeapon.fired_since_last_reload >= currentWeapon.level_def.clip_size) {
			currentWeapon.fired_since_last_reload = 0;
			shoot_cooldown_left = currentWeapon.level_def.reload_time;
			Audio.play_delayed (currentWeapon.definition.reload_sound, 0.3f);
			GlobalEventManager.Events.weaponReloading (currentWeapon);
			GlobalEventManager.Events.requestMessageDisplay ("RELOAD!",  new Color32(253, 177, 93, 255), _selfTransform, true);
		}

		PersistantData.Data.current.weaponUsed[currentWeapon.definition.id]++;
		
		// Damage is the level damage times (1 + damage buff), truncated: 10 × 1.25 = 12.5 becomes
		// 12. Overheating weapons add heat × heat_bonus_damage, which is also truncated.
		int damage = (int)(currentWeapon.level_def.damage * (1 + weaponDamageBuffs[currentWeapon.definition.id]));
		if (currentWeapon.definition.overheats) {
			damage += (int)(currentWeapon.heat*currentWeapon.level_def.heat_bonus_damage);
		}
		Bullet bullet = SpawnBullet (
			currentWeapon.definition.name + " Bullet",
			Definitions.bullet (currentWeapon.definition.bullet),
			this.muzzle,
			this,
			Enemy.LAYER,
			damage
		);
		
		Freezer freezer = bullet.GetComponent <Freezer>();
		if (freezer) {
			freezer.freeze_time = currentWeapon.level_def.effect_duration;
		}
		
		currentWeapon.on_fired_bullet ();
		
		if (moveSpeed == 0)
		{
			ShootAnimation();
		}
		else
		{
			WalkShootAnimation();
		}
		
		Audio.play (currentWeapon.definition.shoot_sound);
	}

	/// <summary>
	/// Static, yet it reads the Player singleton's facing for every bullet, whatever the shooter.
	/// Immediate bullets come from a pool and are reset in place. Material bullets are instantiated
	/// from their prefab, placed at the muzzle through FlattenZ, given a direction of ±1 and then
	/// unparented, so they do not follow the muzzle. Any other definition type returns null.
	/// </summary>
	public static Bullet SpawnBullet (string name, BulletDefinition	bullet_def, Transform muzzle, IShooter shooter, int target_layer, int damage) {
		if (bullet_def is ImmediateBulletDefinition) {
			Bullet bullet = LevelResources.Resources.immediateBullets.Obtain();
			bullet.pool = LevelResources.Resources.immediateBullets;
			bullet.ResetFromPool(name, bullet_def, muzzle, shooter, target_layer, damage, Player.flipDirection);
			return bullet;
		} else if (bullet_def is MaterialBulletDefinition) {
				MaterialBulletDefinition def = (bullet_def as MaterialBulletDefinition);
				GameObject bullet_template = ResourceManager.get_resource (def.prefab) as GameObject;
				GameObject bullet_gameobject = GameObject.Instantiate (bullet_template);
				Bullet bullet = bullet_gameobject.GetComponent <Bullet>();
				Transform tr = bullet_gameobject.transform;
				bullet_gameobject.name = name;
				
				tr.parent = muzzle.transform;
				tr.position = muzzle.position.FlattenZ();
				
				if (bullet is MaterialBullet) {
					MaterialBullet mat_bullet = bullet as MaterialBullet;
					if (Player.flipDirection < 0) {
						mat_bullet.direction = -1;
					} else {
						mat_bullet.direction = 1;
					}
				}
				
				tr.parent = null;
				bullet.inherit_definition (bullet_def);
				bullet.layer = target_layer;
				bullet.shooter = shooter;
				bullet.base_damage = damage;
				
				return bullet;
			}
		return null;
	}
	
    /// <summary>
    /// Shares the kick cooldown and kick rate buff. The swarmer removal is delayed 0.2 s through
    /// Invoke, which looks up the method by its name string, so renaming _shake_effect breaks it.
    /// </summary>
    private void Shake()
    {
	    ShakeAnimation();
		kick_cooldown_left = Definitions.game.kickCooldown * (1 - weaponFireRateBuffs["kick"]);
		Modifier.Attach(this, (ModifierDefinition) "player_kick", -1, 1);
		Invoke("_shake_effect", 0.2f);
		GlobalEventManager.Events.meleeWeaponUsed ();
    }

    /// <summary>
    /// Damage is applied 0.2 s later through Invoke("KickDamage"), and only if the player is alive
    /// when the kick starts. Renaming KickDamage breaks the call.
    /// </summary>
    private void Kick()
    {
	    KickAnimation();
		kick_cooldown_left = Definitions.game.kickCooldown*(1-weaponFireRateBuffs["kick"]);
		Modifier.Attach(this, (ModifierDefinition) "player_kick", -1, 1);
		if (state.Has(State.Alive))
			Invoke("KickDamage", 0.2f);
		GlobalEventManager.Events.meleeWeaponUsed ();
    }

    private void _shake_effect ()
	{
		DetachAllSwarmers ();
		Audio.play ("JaneShake");
	}
    
	/// <summary>
	/// Hits every collider on layers 21 and 26 within 4 units of the muzzle. Damageable targets get
	/// kick damage scaled by (1 + kick buff), knockback and a stun modifier. Projectile chunks that
	/// are not damageable are sent back in the player's facing direction.
	/// </summary>
	private void KickDamage ()
	{
		Collider[] cols = null;

		cols = Physics.OverlapSphere(muzzle.position, 4.0f, (1 << 21) | (1 << 26));
		foreach (Collider col in cols)
		{
			IDamageable target = col.gameObject.GetComponent<IDamageable>();
			
			if (target != null)
			{
				target.ReceiveDamage(new GenericDamage(transform.position, (int)(Definitions.game.kickDamage*(1 + weaponDamageBuffs["kick"])), "drops"), 1.0f);
				target.ReceiveKnockback(Definitions.game.kickKnockback, transform.position, false);
				Modifier.Attach((IModifiable)target, (ModifierDefinition) "kick_stun", -1, 1);
			} else { 
				ProjectileChunk chunk = col.gameObject.GetComponent<ProjectileChunk>();
				if (chunk)
				{
					chunk.on_kicked(flipDirection);
				}
			}
		}
		Audio.play ("Kick");
	}
	
	/// <summary>
	/// Works like KickDamage but is centred on the player, with radius 8 and the revive damage and
	/// knockback values. It also removes all swarmers and disables the HUD paws. Revive and every
	/// power activation run it.
	/// </summary>
	private void ReviveBlast ()
    {
	    Collider[] cols = null;

	    cols = Physics.OverlapSphere(_selfTransform.position, 8.0f, (1 << 21) | (1 << 26));
	    foreach (Collider col in cols)
	    {
		    IDamageable target = col.gameObject.GetComponent<IDamageable>();
			
		    if (target != null)
		    {
			    target.ReceiveDamage(new GenericDamage(transform.position, (int)(Definitions.game.reviveDamage*(1 + powerDamageBuffs["revive"])), "drops"), 1.0f);
			    target.ReceiveKnockback(Definitions.game.reviveKnocback, transform.position, false);
			    Modifier.Attach((IModifiable)target, (ModifierDefinition) "kick_stun", -1, 1);
		    } else { 
			    ProjectileChunk chunk = col.gameObject.GetComponent<ProjectileChunk>();
			    if (chunk)
			    {
				    chunk.on_kicked(flipDirection);
			    }
		    }
	    }

	    DetachAllSwarmers();
	    HUDController.HUD.DisablePaws();
	    Audio.play ("Kick");
    }

	/// <summary>
	/// Creates the two states that Start, InitializeCharacter and ToggleInput push and pop.
	/// </summary>
	public override void ConstructAvailableStates ()
	{
		oldState = new OldPlayerCharacterSet (this);
		inputState = new InputState(this);
	}

	public override void InitializeStateStack ()
	{
		// Capacity 2 matches the two states this class pushes.
		_stateStack = new List<IState> (2);
	}

	public OldPlayerCharacterSet oldState;
	public InputState inputState;
	
	// sensor
	private const int DELIMITER_LAYER = (1 << 18);
	/// <summary>
	/// Bit 20 is the player's own LAYER value, combined here with the delimiter layer and layer 21.
	/// </summary>
	public const int BLOCKING_LAYERS = DELIMITER_LAYER | (1 << 20) | (1 << 21);
	
	private void OnTriggerEnter (Collider c) {
		collision (c);
	}
	private void OnTriggerStay (Collider c) {
		collision (c);
	}
	
	/// <summary>
	/// Runs on both trigger enter and stay, so the block counters are refreshed every physics step
	/// while contact lasts. Objects tagged "NonBlocking" are ignored. A blocker whose x is not left
	/// of the player, including an equal x, counts as blocking on the right.
	/// </summary>
	protected virtual void collision (Collider c) {
		int layer = 1 << c.gameObject.layer;

		if (c.gameObject.tag == "NonBlocking") {
			return;
		}

		if ((layer & BLOCKING_LAYERS) > 0) {
			if (c.transform.position.x < base.transform.position.x) {
				_leftblock = 2;
			} else {
				_rightblock = 2;
			}
		}
	}
	
	
	/// <summary>
	/// Lowers both counters once per call. Paired with collision, a block lapses two calls after
	/// the last contact.
	/// </summary>
	public bool MovementBlockerChecker () {

		_leftblock--;
		_rightblock--;
		
		// always returns false
		return false;
	}
	
	public const float MIN_KNOCKBACK = 2.0f;

	BleedingPoint[] bleedingPoints;
}
