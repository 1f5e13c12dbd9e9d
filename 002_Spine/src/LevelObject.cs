/*
 * Shared base for level actors: it moves them sideways, decays knockback, tracks side blocking,
 * lazily builds a Status whose modifiers age every Update, and spawns bullets, bleed effects and
 * modifier indicator objects. Trigger contacts on blocking layers arm per-side counters that
 * FixedUpdate counts down, and TryMove checks them together with the can_move modifier and any
 * remaining knockback. Subclasses must supply ReceiveDamage and maxHealth. compensator and
 * display_obj must be assigned, because the flipDirection setter and Start dereference them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolmeLin;
using UnityEngine;


public abstract class LevelObject : MonoBehaviour, ITransformable, IAttachTarget, IModifiable, IBleeder, IDamageable	// much stuff in common between bad things and good things
{
	/// <summary>
	/// Child whose local X scale mirrors the display for facing and whose local Z is set by
	/// offset_renderer_z; it must be assigned before flipDirection is set.
	/// </summary>
	public Transform compensator;
	public Transform display_obj;
	internal AnimationHelper animationHelper;
	protected SpriteStateManager spriteStateManager;

	public int hit_points = 10;
	/// <summary>
	/// Raw facing value; writing the field directly skips the compensator mirroring that the
	/// flipDirection setter performs.
	/// </summary>
	public int _flipDirection = 0;  


	protected Transform _selfTransform;
	public Collider selfCollider;	// used to be a property
	
	/// <summary>
	/// Bit for layer 18. BLOCKING_LAYERS adds the bits for layers 18, 20 and 21, and because the
	/// bits are distinct the sum equals a bitwise OR, so a collider on any of those layers blocks.
	/// </summary>
	private const int DELIMITER_LAYER = 1 << 18;
	public const int BLOCKING_LAYERS = DELIMITER_LAYER + (1 << 20) + (1 << 21);
	/// <summary>
	/// Knockback speed removed per second by FixedUpdate; with a 0.02 s fixed step that is 0.6 per
	/// step.
	/// </summary>
	protected float knockback_loss = 30f; 
	public const float MIN_KNOCKBACK = 2; 

	/// <summary>
	/// Per-side block counters: collision sets one to 2 and FixedUpdate subtracts 1 each physics
	/// step, so a side stays blocked until the second FixedUpdate after the last reported contact.
	/// </summary>
	int _leftblock, _rightblock;

	/// <summary>
	/// Signed horizontal knockback speed in units per second; a positive value pushes toward larger
	/// x.
	/// </summary>
	public float knockback_left = 0;

	List<NamedChild> named_children = new List<NamedChild> ();

	public abstract void ReceiveDamage (IDamageInflicter source, float modifier = 1);
	public abstract int maxHealth { get; }

	/// <summary>
	/// Any value above zero sets compensator's scale to (1,1,1), while zero and negatives give
	/// (-1,1,1). TryMove multiplies by this value, so a facing of 0 produces no motion.
	/// </summary>
	public int flipDirection {
		get {
			return _flipDirection;
		}
		set {
			_flipDirection = value; 
			if (_flipDirection > 0) {
				compensator.transform.localScale = new Vector3 (1, 1, 1);
			} else {
				compensator.transform.localScale = new Vector3 (-1, 1, 1);
			}
		}
	}

	public Transform selfTransform {
		get {
			return _selfTransform;
		}
	}

	/// <summary>
	/// The collider starts disabled and is re-enabled by jolt through a string-named Invoke, so
	/// jolt must keep that exact name.
	/// </summary>
	protected virtual void Awake ()
	{
		selfCollider = GetComponent <Collider> ();
		_selfTransform = transform;	// clever trick to avoid typing the word transform all the time. 

		// https://docs.unity3d.com/Manual/ExecutionOrder.html
		// "Awake or Start */Coroutines is completed"
		// so we do this on "awake"
		selfCollider.enabled = false;

		// and then wait a little, but not for a whole frame which would mess things up
		Invoke ("jolt", 0.02f);
	}

	protected virtual void Start ()
	{
		animationHelper = display_obj.GetComponent<AnimationHelper> ();
	}


	void jolt ()
	{
		selfCollider.enabled = true;
	}

	/// <summary>
	/// Knockback drift is applied first, then modifiers age by the frame time; reading status here
	/// creates it on first use.
	/// </summary>
	protected virtual void Update ()
	{
		UpdateMovement ();
		status.AdvanceModifiers(Time.deltaTime);
	}

	#region Collision	

	void OnTriggerEnter (Collider c)
	{
		collision (c);
	}

	void OnTriggerStay (Collider c)
	{
		collision (c);
	}

	/// <summary>
	/// An object at exactly the same x counts as blocking on the right, and a collider tagged
	/// NonBlocking is skipped even when it is on a blocking layer.
	/// </summary>
	protected virtual void collision (Collider c)
	{
		// this is a test for things touching our collider and halting movement.
		// DOES NOT handle projectile collisions, which are processed separately.
		
		int mask = 1<<c.gameObject.layer;

		if (c.gameObject.tag == "NonBlocking")
			return;

		// Example: a collider on layer 20 gives mask 1<<20, which overlaps BLOCKING_LAYERS, so the
		// side it sits on is armed with 2.
		if ((mask & BLOCKING_LAYERS) > 0) {
            if (c.transform.position.x < transform.position.x)
                _leftblock = 2;
            else
                _rightblock = 2;
		}
	}
	#endregion

	/// <summary>
	/// Example at a 0.02 s step: knockback 5 becomes 4.4, 3.8, 3.2, 2.6, 2.0, then 1.4, which is
	/// below MIN_KNOCKBACK and snaps to 0. Negative values decay toward 0 the same way.
	/// </summary>
	protected virtual void FixedUpdate() {
		knockback_left = Mathf.MoveTowards (knockback_left, 0, knockback_loss * Time.fixedDeltaTime);
		if (Mathf.Abs (knockback_left) < MIN_KNOCKBACK)
			knockback_left = 0;

		// The counters keep falling below zero while nothing touches; only a positive value means
		// blocked.
		_leftblock--;
		_rightblock--;
	
	}

	public bool blocked_left {
		get { return _leftblock > 0; }
	}

	public bool blocked_right {
		get { return _rightblock > 0; }
	}

	public MoveResult last_move_result {get; protected set;}

	/// <summary>
	/// Returns the facing sign when a step is taken and 0 otherwise. The early returns for can_move
	/// and knockback leave last_move_result as the previous call set it. Example: per_second 5, a
	/// 0.02 s frame and facing -1 give magnitude -0.1, a step left that returns -1.
	/// </summary>
	public virtual int TryMove(float per_second, bool ignore_blocking = false) {

		if (status[ModifierType.can_move] <= 0)
			return 0;

		if (under_knockback_effect)
			return 0;
		

		float magnitude = per_second * Time.deltaTime * flipDirection;

		last_move_result = MoveResult.moved;

		// Blocking is checked on the side of travel: a positive step needs the right side free,
		// and a negative step needs the left side free.
		if (magnitude > 0 && blocked_right ||
			magnitude < 0 && blocked_left)
		{
			// Trampling disables this object's collider and then takes the step anyway.
			if (ignore_blocking)
			    {
				    last_move_result = MoveResult.trampled;
				    selfCollider.enabled = false;
			    }
			else
				{
					last_move_result = MoveResult.blocked;
					return 0;
				}

		} 
			
		// Translate works in local space, so the step follows the object's own rotation.
		_selfTransform.Translate(new Vector3(magnitude, 0, 0));

		return flipDirection;
	}
		

	/// <summary>
	/// True for any non-zero knockback; only the snap to zero in FixedUpdate ends it.
	/// </summary>
	public bool under_knockback_effect {
		get {return Mathf.Abs (knockback_left) > float.Epsilon;}
	}

	/// <summary>
	/// Adds a tenth of amount, pushing away from the source. Mathf.Sign returns 1 for 0, so a
	/// source at the same x pushes toward larger x. Example: amount 50 from a source on the left
	/// adds 5.
	/// </summary>
	public virtual void ReceiveKnockback (float amount, Vector3 source_pos, bool isMorphed = false) {
		knockback_left += amount * Mathf.Sign (_selfTransform.position.x - source_pos.x) / 10f;
	}

	protected virtual void UpdateMovement() {

		if (under_knockback_effect)
			_selfTransform.Translate(new Vector3(knockback_left * Time.deltaTime, 0, 0));
	}

	Status _status;
	/// <summary>
	/// Created on first access, so any member can read it without depending on Awake having run.
	/// </summary>
	public Status status {
		get {
			if (_status == null)
				_status = new Status (this);
			return _status;
		}
	}

	// basically, take two definitions- one that specifies the bullet model/overall behavior, one that
	// specifies per-instance stats and orientation, and combine them.
	public static Bullet spawn_bullet (string name, BulletDefinition bullet_def, Transform muzzle, IShooter shooter, int target_layer, int damage, int orientation = 0) {

		// Immediate definitions reuse a pooled Bullet and record the pool on it. The muzzle's own
		// position is flattened in place before ResetFromPool reads it.
		if (bullet_def is ImmediateBulletDefinition) {
			Bullet b = LevelResources.Resources.immediateBullets.Obtain ();
			b.pool = LevelResources.Resources.immediateBullets;
			muzzle.position = muzzle.position.FlattenZ ();
			b.ResetFromPool (name, bullet_def, muzzle, shooter, target_layer, damage, orientation);
			return b;
		} else if (bullet_def is MaterialBulletDefinition) {
            // this is the proper "bullet"
			MaterialBulletDefinition def = bullet_def as MaterialBulletDefinition;

			// Material definitions instantiate a fresh prefab, loaded through ResourceManager by
			// the definition's prefab id.
			GameObject b = ResourceManager.get_resource(def.prefab) as GameObject;

			GameObject newobj = Instantiate (b);

			Bullet bullet = newobj.GetComponent<Bullet>();

			Transform newobj_transform = newobj.transform;
			newobj.name = name;	// without (clone)

			// Setting the parent keeps the world scale, so under a mirrored muzzle the new
			// object's local X scale becomes negative; the facing check below depends on this
			// before the object is detached.
			newobj_transform.parent = muzzle.transform;

			newobj_transform.position = muzzle.position.FlattenZ();

			if (bullet is MaterialBullet) {
				MaterialBullet mb = bullet as MaterialBullet;
				// A non-zero orientation overrides the direction derived from mirroring.
				if (orientation != 0) {
					mb.direction = orientation;
				} else {
					if (newobj_transform.localScale.x < 0)
						mb.direction = -1;
					else
						mb.direction = 1;
				}
			}

			// Detached so the bullet no longer moves with the muzzle.
			newobj_transform.parent = null;

			bullet.inherit_definition (bullet_def);
			bullet.layer = target_layer;
			bullet.shooter = shooter;
			bullet.base_damage = damage;
			return bullet;

		}
  
		// Any other definition type yields null, so callers must check the result.
		return null;
	}

	/// <summary>
	/// Only the compensator's local Z changes; X and Y are kept.
	/// </summary>
	internal virtual void offset_renderer_z (float z)      
	{
		Vector3 orig = compensator.localPosition;
		orig.z = z;
		compensator.localPosition = orig;
	}
  

    /// <summary>
    /// An Enemy whose definition has a non-empty bleed_effect uses that effect instead of the
    /// requested one. An empty request, or a refusal from EffectsLimiter, still aborts before that
    /// substitution.
    /// </summary>
    public void Bleed(string effect_id)
    {
        if (effect_id == null || effect_id == string.Empty)
            return;
		
		if (!EffectsLimiter.CanHasBeedSpots()) 
			return;

		Enemy thisguy = this as Enemy;
		if (thisguy != null && thisguy.definition.bleed_effect.Length > 0) {
			effect_id = thisguy.definition.bleed_effect;
		} 

		// BleedingPoint children are gathered once and cached, so points added later are never
		// used.
		if (bleeding_points == null) {
			bleeding_points = GetComponentsInChildren<BleedingPoint> ();
		}
			
		var _bleeder = bleeding_points.GetRandom ();

		if (_bleeder == null)
			return;

		// Whether facing is positive is passed as the effect's orientation flag.
		Utility.create_new_effect(Definitions.effect(effect_id), _bleeder.transform.position, _flipDirection>0);
    }

	BleedingPoint[] bleeding_points;

	/// <summary>
	/// Contains compares by reference, so the same component is stored only once.
	/// </summary>
	public void register_named_child (NamedChild c) {
		if (!named_children.Contains (c))
			named_children.Add (c);
	}

	/// <summary>
	/// Linear scan by GameObject name: the first registered match wins, and null means none was
	/// found.
	/// </summary>
	public GameObject find_named_child (string name) {
		foreach (var child in named_children) {
			if (child.gameObject.name == name)
				return child.gameObject;  
		}  
		return null;
	}

	public virtual void OnModifierGained (Modifier new_mod) {
		try_spawn_modifier_indicator (new_mod.definition);
	}
	
	public virtual void OnModifierLost (Modifier mod) {
		try_despawn_modifier_indicator (mod.definition);
	}

	public virtual bool Immune(ModifierDefinition def) {
		return false;
	}

	public void spawn_effect_at_center (FXDefinition effect)
	{
		Utility.create_new_effect(effect, _selfTransform.position, flipDirection>0);
	}

	#region Swarm

	/// <summary>
	/// Filled by RegisterAttachPoint with no duplicate check.
	/// </summary>
	protected List<SwarmAttachPoint> swarm_attach_points = new List<SwarmAttachPoint> ();

	public void RegisterAttachPoint (SwarmAttachPoint point)
	{
		swarm_attach_points.Add (point);
	}

	/// <summary>
	/// Collects the free points whose identity matches and returns one picked by GetRandom.
	/// </summary>
	public SwarmAttachPoint FindEmptyAttachPoint (string point_id) 
	{
		var found_points = new List<SwarmAttachPoint> ();
		foreach (var ap in swarm_attach_points) {
			if (ap.identity == point_id && !ap.occupied)
				found_points.Add (ap);
		}
		return found_points.GetRandom ();
	}

	/// <summary>
	/// Builds a new array on every read.
	/// </summary>
	public SwarmAttachPoint[] FindOccupiedAttachPoints { get {
				var found_points = new List<SwarmAttachPoint> ();
				foreach (var ap in swarm_attach_points) {
					if (ap.occupied)
						found_points.Add (ap);
				}
				return found_points.ToArray ();
			}
	}

	public bool hasOccupiedAttachPoint { get {
				foreach (var ap in swarm_attach_points) {
					if (ap.occupied)
						return true;
				}
				return false;

			}
	}

	#endregion

	#region IModifiable implementation

	/// <summary>
	/// Indicator objects are keyed by indicator id, so modifier definitions that share an indicator
	/// share one spawned object.
	/// </summary>
	private Dictionary<string,GameObject> _modifier_doodad_lookup = new Dictionary<string, GameObject> ();

	GameObject _present_modifier_doodad (ModifierDefinition definition) {
		if (definition.indicator == string.Empty)
			return null;
		GameObject previous;
		_modifier_doodad_lookup.TryGetValue (definition.indicator, out previous);
		return previous;
	}



	/// <summary>
	/// Loads the indicator prefab, parents it at this object's origin and records it; an existing
	/// indicator for the same id prevents a second spawn.
	/// </summary>
	void try_spawn_modifier_indicator(ModifierDefinition definition) {
		if (definition.indicator == string.Empty)
			return;
		var previous = _present_modifier_doodad (definition);
		// Unity's overloaded bool test treats a destroyed object as absent.
		if (previous)
			return;
		GameObject obj = ResourceManager.get_resource (definition.indicator, ResType.prefab) as GameObject;
		GameObject newObj = GameObject.Instantiate(obj);

		newObj.transform.parent = _selfTransform;
		newObj.transform.localPosition = Vector3.zero;

		_modifier_doodad_lookup.Add (definition.indicator, newObj);

	}

	/// <summary>
	/// Destroys the recorded indicator and removes its key; nothing happens if none was spawned.
	/// </summary>
	void try_despawn_modifier_indicator(ModifierDefinition definition) {
		if (definition.indicator == string.Empty)
			return;
		var previous = _present_modifier_doodad (definition);
		if (previous) {
			Destroy (previous);
			_modifier_doodad_lookup.Remove (definition.indicator);
		}
	}
	


	#endregion
}
