/*
 * Drives a collectible from spawn to collection. Start plays the appear animation, keeps the
 * collider off and schedules activate, which turns the collider on. Update slides the pickup
 * toward a random point up to SPREAD to either side, blinks it in its last second and destroys it
 * when lifespan runs out. Trigger contacts pass the other object's resolver to TryGetPickedUp. On
 * acceptance it shows the amount, plays a sound and plays the pick animation before destroying the
 * object.
 */
using UnityEngine;

public abstract class Pickup : MonoBehaviour 
{
	public enum Kind { ammo, health, weapon, powerup, gold, none }
	
	public int lifespan;
	protected float life_left;

	protected MeshRenderer _renderer;
	protected Animation anim;
	Vector3 _vel;
	
	Vector3 target_coords;
	
	public const float SPREAD = 8f;
	
	public const string SPAWN_ANIM = "powerup_appear";
	public const string ACTIVE_ANIM = "powerup_active";
	public const string PICKED_ANIM = "powerup_pick";
	public const float TIME_TO_ACTIVATE = 0.6f;
	
	public string pickup_sound = string.Empty;
	
	float my_time;
	
	public virtual string definition{get;protected set;}
	
	public virtual int amount {get;protected set;}
	
	public virtual Kind kind {get;protected set;}
	
	protected virtual void Update()
	{
		// The renderer toggles every frame once under one second remains, which makes it blink.
		life_left -= Time.deltaTime;
		if (_renderer == null)
			return;
		if (life_left < 1f)
			_renderer.enabled = !_renderer.enabled;
		if (life_left < 0)
			Destroy(this.gameObject);
		
		// Smooth time is half the activation delay. With my_time 1.0 the pickup activates after
		// 0.6 s and eases over 0.3 s.
		transform.position = Vector3.SmoothDamp(transform.position,target_coords,ref _vel, TIME_TO_ACTIVATE * my_time/2);
	}

	
	protected virtual void Start()
	{
		if (!allow_self())
		{
			Destroy(gameObject);
			GetComponent<Collider>().enabled = false;
			return;
		}
		
		life_left = lifespan;
		_renderer = GetComponentInChildren<MeshRenderer>();
		GetComponent<Collider>().enabled = false;
		
		// One random factor sets the spawn animation speed, the activation delay and the slide
		// speed together, so all three stay matched for a given pickup.
		my_time = Random.Range(0.8f, 1.3f);
		
		Invoke("activate", TIME_TO_ACTIVATE *my_time);
		
		anim = GetComponentInChildren<Animation>();
		
		anim[SPAWN_ANIM].speed = my_time;
		anim.Play(SPAWN_ANIM);
		
		float spread = SPREAD;
		target_coords = transform.position + new Vector3(Random.Range(-spread, spread),0,0);
		
	}
	
	protected virtual void activate()
	{
		anim.CrossFade(ACTIVE_ANIM, 0.2f);
		GetComponent<Collider>().enabled = true;
	}
	
	void OnTriggerEnter(Collider other)
	{
		IPickupResolver resolver = other.GetComponent<IPickupResolver>();
		
		TryGetPickedUp(resolver);
	}
	
	/// <summary>
	/// Retried every physics step while overlapping, so a pickup that OnPickup refused can still be
	/// taken once the player accepts it.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		PlayerController resolver = other.GetComponent<PlayerController>(); // only the player can get into this situation
		TryGetPickedUp(resolver);
	}
	
	protected virtual void TryGetPickedUp(IPickupResolver resolver)
	{
		if (resolver != null && resolver.OnPickup(this))
		{
			GlobalEventManager.Events.requestMessageDisplay.Invoke("+"+amount.ToString(), Color.green, resolver.selfTransform, false);
			if (!string.IsNullOrEmpty(pickup_sound))
				Audio.play(pickup_sound);
			else if (kind == Pickup.Kind.gold)
				Audio.play("Coin");
			else if (kind == Pickup.Kind.ammo)
				Audio.play("PickupAmmo");
				
			// The collider goes off first so no further trigger call can collect the pickup again
			// while the pick animation plays.
			var col = GetComponent<Collider>();
			if (col != null)
				col.enabled = false;
			
			var clip = anim.GetClip(PICKED_ANIM);
			if (clip != null)
			{
				anim.Play(PICKED_ANIM);
				// The extra 0.1 s lets the clip finish before the object is destroyed.
				Invoke("Die", clip.length + 0.1f);
			}
			else this.Die();
		}
	}
	
	void Die()
	{
		Destroy(this.gameObject);
	}
	
	void OnCollisionEnter ()
	{
		Debug.LogError(name+" reports collision");
	}
	
	public virtual bool allow_self()
	{
		return true;
	}
}

public class SimplePickup : Pickup
{
	public Kind _kind;
	public int _amount;
	public string _definition;
	
	public string requiredWeaponUnlock = string.Empty;
	
	public override string definition
	{
		get { return _definition; }
	}

	public override int amount
	{
		get { return _amount; }
	}

	public override Kind kind
	{
		get { return _kind; }
	}

	/// <summary>
	/// A pickup tied to a weapon survives Start only if that weapon is unlocked in the saved data.
	/// </summary>
	public override bool allow_self ()
	{
		if (requiredWeaponUnlock.Length>0)
		{
			return PersistantData.Data.weapons[requiredWeaponUnlock].unlocked;
		}
		return true; // most pickups can be collected whenever
	}
}
