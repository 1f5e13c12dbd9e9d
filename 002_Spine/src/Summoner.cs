/*
 * On Start, spawns the named enemy at its own x plus offset_x with its own z, gives it the
 * definition's first spawn mode, then destroys itself.
 */
using UnityEngine;

public class Summoner : MonoBehaviour
{
    public string summon_what;
    public float offset_x;
    public string effect_id;

    void Start()
    {
        EnemyDefinition def = Definitions.enemy(summon_what);
        spawn_enemy(def, transform.position.x + offset_x );
        Destroy(gameObject);
    }

    private Enemy spawn_enemy(EnemyDefinition def, float x)
    {
        Debug.Log("Summoner spawning " + def.id);
        GameObject res = Level.current.instantiate_to_tray(ResourceManager.get_resource(def.prefab_id, ResType.prefab) as GameObject, x, transform.position.z ) ;

        Enemy enemy = res.GetComponentInChildren<Enemy>();
        enemy.inherit_definition(def);

        // Requires at least one entry in spawn_modes.
        enemy.inherit_spawn_mode( def.spawn_modes[0] );

        return enemy;
    }
}
