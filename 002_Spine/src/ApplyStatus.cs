/*
 * Keeps per-owner integer stats that are rebuilt from defaults plus every attached modifier
 * whenever the attached set changes. A Modifier attaches itself from its constructor through
 * Status.TryAttach, which applies the definition's stack mode, sometimes dropping earlier
 * modifiers of the same definition, then adds it, notifies the owner and recalculates.
 * AdvanceModifiers counts durations down, and an expired modifier calls DetachModifier, which
 * notifies the owner and recalculates again. AddLevel and RemoveLevel change a level by attaching
 * a fresh modifier at the new level.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Status Effects/Status/Controls Relayer")] public class Status
{
	/// <summary>
	/// Shared by every Status, and each constructor refills it with the same values before its
	/// first Recalculate. Percent stats start at 100, the two flags at 1, and unlisted entries stay
	/// 0.
	/// </summary>
	static int[] _defaults;
	int[] _vars;
	List<Modifier> _attachedModifiers = new List<Modifier>();
	public readonly IModifiable modifiable;
	
	public Status(IModifiable parent)
	{
		modifiable = parent;
		_vars = new int[10];
		_defaults = new int[10];
	
		_defaults[(int)ModifierType.can_attack] = 1;
		_defaults[(int)ModifierType.can_move] = 1;
		_defaults[(int)ModifierType.received_damage] = 100;
		_defaults[(int)ModifierType.inflicted_damage] = 100;
		_defaults[(int)ModifierType.move_speed] = 100;
		_defaults[(int)ModifierType.attack_speed] = 100;
		_defaults[(int)ModifierType.focus] = 0;
		_defaults[(int)ModifierType.crosshair_layer] = 100;
		
		_defaults[(int)ModifierType.cash_multiplier] = 100;
		Recalculate();
		
	}
	
	/// <summary>
	/// Readers get the latest result of Recalculate. Entries are indexed by the ModifierType cast
	/// to int, so every ModifierType must be below 10.
	/// </summary>
	public int this[ModifierType index]
	{
		get
		{
			return _vars[(int)index];
		}
		private set
		{
			_vars[(int)index] = value;
		}
	}
	
	/// <summary>
	/// Rebuilds from scratch instead of adjusting totals, so removing a modifier needs no undo
	/// step. Stackable modifications scale with the modifier's level effect: amount -20 with
	/// effectMultiplier 2 takes move_speed from 100 to 60, while a non-stackable one adds -20
	/// whatever the level.
	/// </summary>
	void Recalculate()
	{
		for(int i= 0; i < 10; i++) _vars[i] = _defaults[i];
		
		foreach(var mod in _attachedModifiers)
			foreach(var modification in mod.definition.modifications)
				_vars[(int)modification.to_modify] += modification.stackable? modification.amount * mod.effectMultiplier : modification.amount;
	}
	
	/// <summary>
	/// Walks backwards because UpdateValue may detach a modifier, which removes it from this list
	/// mid-loop. The argument is subtracted from each modifier's remaining duration.
	/// </summary>
	public void AdvanceModifiers(float life)
	{
		for(int i= _attachedModifiers.Count-1; i>=0; i--)
			_attachedModifiers[i].UpdateValue(life);
	}
	
	// Called from outside
	internal void AddLevel(ModifierDefinition definition)
	{
		if (definition==null)
			return;
		// Levels are only adjusted for definitions whose stack mode is none; each level replaces
		// the one before in TryAttach.
		if (definition.stack_mode != ModStackMode.none)
		{
			Debug.LogWarning("Cannot add a level of non stacking modifier "+definition.id);
			return;
		}
		// A first call attaches level 1, and later calls attach the existing level + 1, with
		// TryAttach's none mode removing the old instance. Duration -1 makes Attach use the
		// definition's duration.
		int level = 1;
		Modifier existing_modifier = FindModifierByDefinition(definition);
		if (existing_modifier!=null)
			level = existing_modifier.level + 1;
		Modifier.Attach(this.modifiable, definition,-1,level);
	}
	
	internal void RemoveLevel(ModifierDefinition definition)
	{
		if (definition == null)
			return;
		if (definition.stack_mode != ModStackMode.none)
		{
			Debug.LogWarning("Cannot remove a level of non stacking modifier "+definition.id);
			return;
		}
		Modifier existing_modifier = FindModifierByDefinition(definition);
		if (existing_modifier == null)
			return;
		// Example: a level 3 modifier is re-attached at 2, and a level 1 modifier is detached.
		int level = existing_modifier.level - 1;
		// Dropping to level 0 or below detaches the modifier.
		if (level>0)
			Modifier.Attach(this.modifiable, definition,-1, level);
		else 
			existing_modifier.DeatachSelf();
	}
	
	// Called from modifiers only
	internal bool TryAttach(Modifier new_mod)
	{
		bool success = false;
		
		switch(new_mod.definition.stack_mode)
		{
		case ModStackMode.multiple:
		{
			// Keeps at most max_stacked of one definition. With max_stacked 3 and three attached,
			// overflow is 3 - 2 = 1, so the earliest-added one, which is first in the list, is
			// removed before the new one is added. With one attached, overflow is -1 and nothing
			// is removed.
			int count = CountByDefinition(new_mod.definition);
			int overflow = count - (new_mod.definition.max_stacked-1);
			
			for(int i=0;i<overflow;i++)
			{
				var mod = FindModifierByDefinition(new_mod.definition);
				_attachedModifiers.Remove(mod);
			}		
			success = true;
		}
		break;
		// Nothing is removed, so copies of one definition accumulate.
		case ModStackMode.stackable:
			success = true;
			break;
		// Both modes keep only the newest modifier of a definition.
		case ModStackMode.none:
		case ModStackMode.single_latest:
		{
			var mod = FindModifierByDefinition(new_mod.definition);
			if (mod!=null)
				_attachedModifiers.Remove(mod);
			
			success = true;
		}
		break;
		case ModStackMode.single_highest:
		{
			var mod = FindModifierByDefinition(new_mod.definition);

			if (mod!=null)
			{
				// A new modifier replaces the old one only with a strictly higher level. Equal or
				// lower levels fail, and the new one is left unattached.
				if (mod.level<new_mod.level)
				{
					_attachedModifiers.Remove(mod);		
					success = true;
				}
			}
			else success = true;
		}
		break;
			
		}
		
		// The owner hears of the gain before Recalculate, so stats read inside OnModifierGained
		// still hold the old totals.
		if (success)
		{
			_attachedModifiers.Add(new_mod);
			modifiable.OnModifierGained(new_mod);
			
			Recalculate();
		}
		else Debug.Log("Attachment failed due to stacking.");

		return success;
	}
	
	internal void Clear()
	{
		// Copies first because each DeatachSelf removes the modifier from _attachedModifiers
		// through DetachModifier.
		var attached = _attachedModifiers.ToArray();
		foreach(var mod in attached)
			mod.DeatachSelf();
	}
	
	int CountByDefinition(ModifierDefinition definition)
	{
		int rval = 0;
		foreach(var mod in _attachedModifiers)
			if(mod.definition == definition) rval++;
		return rval;
	}
	
	Modifier FindModifierByDefinition(ModifierDefinition definition)
	{
		foreach(var mod in _attachedModifiers)
			if (mod.definition == definition) return mod;
		return null;
	}
	internal void DetachModifier(Modifier modifier)
	{
		// Only a modifier actually in the list triggers OnModifierLost and a recalculation, so a
		// second call for the same modifier does nothing.
		if (_attachedModifiers.Remove(modifier))
		{
			modifiable.OnModifierLost(modifier);
			Recalculate();
		}
	}

	/// <summary>
	/// Converts the percent stat to a multiplier. 150 gives 1.5, 0 or below gives 0.01, and
	/// anything over 2000 is capped at 20. The damage properties below use 0 as their floor
	/// instead.
	/// </summary>
	public float attackSpeed
	{
		get
		{	
			return Mathf.Clamp( 0.01f * this[ModifierType.attack_speed],0.01f,20.0f);
		}
	}
	public float moveSpeed
	{
		get
		{
			return Mathf.Clamp( 0.01f * this[ModifierType.move_speed],0.01f,20.0f);	
		}
	}
	public float inflictedDamage
	{
		get
		{	
			return Mathf.Clamp( 0.01f * this[ModifierType.inflicted_damage],0.0f,20.0f);
		}
	}
	public float receicedDamage
	{
		get
		{	
			return Mathf.Clamp( 0.01f * this[ModifierType.received_damage],0.0f,20.0f);
		}
	}
}


public class Modifier
{
	/// <summary>
	/// Remaining duration, in the units passed to AdvanceModifiers. It is ignored for permanent
	/// definitions.
	/// </summary>
	public float value;
	public readonly ModifierDefinition definition;
	public readonly int level;
	public readonly Status _status;
	
	bool _isAttached = true;
	
	/// <summary>
	/// The new modifier is handed to TryAttach before Attach returns. On refusal it is marked
	/// unattached, so DeatachSelf on it does nothing.
	/// </summary>
	private Modifier(ModifierDefinition definition, IModifiable modifiable, int level, float value)
	{
		this.definition = definition;
		this._status = modifiable.status;
		this.level = level;
		this.value = value;
		
		var success = modifiable.status.TryAttach(this);
		if (success)
			OnAttachSuccess();
		else _isAttached = false;
	}
	
	public int effectMultiplier
	{
		get { return definition.level_effect(level); }
	}

	public static void Attach(IModifiable modifiable, ModifierDefinition definition, float duration = -1f, int level = 1)
	{
		if (definition == null)
			Debug.LogError("no modifier");
		// Immune owners get no modifier at all, not even a refused one.
		if  (modifiable.Immune(definition))
			return;
		// Zero or negative durations, including the default -1, mean the definition's duration.
		if (duration<=0)
			duration = definition.duration;
		var m = new Modifier(definition, modifiable,level,duration);
	}
	
	public void UpdateValue(float deltaValue)
	{
		if (definition.is_permanent)
			return;
		value -= deltaValue;
		if (value <= 0)
			DeatachSelf();
	}

	void OnAttachSuccess()
	{
		_isAttached = true;
		// The ambient sound starts only after a successful attach, and DeatachSelf stops it.
		if(definition.sound_while_active.Length>0)
			Audio.play_ambient(definition.sound_while_active);
	}
	
	internal void DeatachSelf()
	{
		// The flag makes detaching once-only, so expiry and Clear can both reach this.
		if (!_isAttached)
			return;
		_isAttached = false;
		_status.DetachModifier(this);
		if(definition.sound_while_active.Length>0)
			Audio.stop_ambient(definition.sound_while_active);
	}
}
