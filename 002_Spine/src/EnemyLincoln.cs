/*
 * Enemy variant that ignores every freeze and is always immune to the "curse" modifier. Any other
 * modifier is checked against its definition's immunity list.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyLincoln : SpineEnemy {

    public override void receive_freeze(float absolute_amount)
    {
        return;
    }

    public override bool Immune(ModifierDefinition def)
    {
        if (def.id == "curse")
        {
            return true;
        }
        else
        {
            // On the first non-curse query, the immunity ids are copied into a set, and that set
            // is reused afterwards.
            if (_immunities == null)
            {
                _immunities = new HashSet<string>();
                foreach (string id in definition.immunities)
                {
                    _immunities.Add(id);
                }
            }

            return _immunities.Contains(def.id);
        }
    }

    
}
