/*
 * Stationary brain: on each think tick it executes a weighted random attack from those that
 * can_do_attack allows, provided the global cooldown and the can_attack modifier allow attacking.
 */
using SolmeLin;
using UnityEngine;

public class QueenAI : AI
{

    protected override void think()
    {
        try_attacks();
    }

    void try_attacks()
    {
        if (who.global_attack_cooldown >= float.Epsilon)
        {
            return;
        }
        if (who.status[ModifierType.can_attack] <= 0)
        {
            return;
        }

        var pool = new System.Collections.Generic.List<Enemy.AttackData>();
        foreach (var atk in who.my_attacks)
        {
            if (can_do_attack(atk))
                pool.Add(atk);
        }

        if (pool.Count == 0)
        {
            return;
        }

        var attack = pool.weighted_probability_pick();
        who.execute_attack(attack);
    }
}
