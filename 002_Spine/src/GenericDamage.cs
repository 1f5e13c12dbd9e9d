/*
 * A plain damage payload for IDamageInflicter: a hit position, a damage amount, an optional effect
 * id, and modifiers added after construction.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenericDamage : IDamageInflicter
{
    public Vector3 _pos = Vector3.zero;
    public int _dmg = 0;
    string _eff = string.Empty;

    List<DamageModifier> _mods = new List<DamageModifier>();

    public GenericDamage(Vector3 where, int damage, string effect = "")
    {
        _dmg = damage;
        _pos = where;
        _eff = effect;
    }

    public Vector3 position { get { return _pos; } }

    public int damage { get { return _dmg; } }

    public DamageModifier[] modifiers
    {
        get
        {
            // Returns a new array on each call, so callers cannot change the internal modifier
            // list through it.
            return _mods.ToArray();
        }
    }

    public string effect_id
    {
        get
        {
            return _eff;
        }
    }

    public void add_modifier(string vs, int percent)
    {
        _mods.Add(new DamageModifier(vs, percent));
    }
}
