/*
 * When it runs, it rolls trigger_chance as a percent chance. Random.Range(0, 100) gives 0 to 99,
 * so 25 fires a quarter of the time and 100 always fires. On a hit it deactivates the listed
 * objects, spawns the defined enemy at spawn_at, and invokes "launched" on that enemy after the
 * delay.
 */
using UnityEngine;

public class SpecialSpawner : MonoBehaviour
{
    public int trigger_chance;
    public string definition_id;
    public GameObject[] deactivate_these;
    public Transform spawn_at;
    public float launch_message_delay;

    void on_entity_death()
    {
        if (Random.Range(0, 100) < trigger_chance)
        {
            foreach (GameObject go in deactivate_these)
                go.active = false;

            EnemyDefinition def = Definitions.enemy(definition_id);
            GameObject res = Level.current.instantiate_to_tray(
                ResourceManager.get_resource(def.prefab_id, ResType.prefab) as GameObject,
                spawn_at.position.x,
                spawn_at.position.y);

            Enemy enemy = res.GetComponentInChildren<Enemy>();
            enemy.inherit_definition(def);
            enemy.Invoke("launched", launch_message_delay);
        }
    }
}
