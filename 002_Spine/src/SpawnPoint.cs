/*
 * Spawns enemy waves from one spawner descriptor. init builds a weighted entry for each unit id.
 * tick, given a frame time, waits for a trigger by elapsed time, by player position, or by
 * position and then time. After that it spawns a wave each time a randomized interval passes. Each
 * wave picks units by weight, skips picks that would exceed the level's danger limit, and places
 * enemies off screen or at a distance from the player. Spawning ends once total_spawns reaches
 * maxUnitsSpawned.
 */
using System.Collections.Generic;
using UnityEngine;
using SolmeLin;

public class SpawnpointRoster
{
    public string id = string.Empty;
    public int chance = 100;
    public int chance_gain;
}

public class SpawnPoint : MonoBehaviour
{
	public string id;
	
    #region SpawnStatistics

    /// <summary>
    /// Holds the weight for one unit id. A pick resets its weight to chance, and every unpicked
    /// entry gains chance_gain, so units that have gone unpicked become likelier.
    /// </summary>
    private class SpawnStatistics : IPickable
    {
        readonly SpawnpointRoster def;
        private EnemyDefinition _enemy_def;
        private int num_spawns;
        private int current_probability;

        public SpawnStatistics( SpawnpointRoster def )
        {
            this.def = def;
            _enemy_def = Definitions.enemy( def.id );
            current_probability = def.chance;
        }

        public EnemyDefinition enemy_def { get { return _enemy_def; } }

        internal void on_spawn()
        {
            current_probability = def.chance;
            num_spawns++;
        }

        internal void on_not_spawn()
        {
            current_probability += def.chance_gain;
        }

        public int weighted_probability
        {
            get { return current_probability; }
        }
    }

    #endregion
    
    public bool did_trigger = false;
    public bool exhausted = false;
    private float age = 0f;
    private float since_last_wave = 0f;
    private bool _started_aging = true;
    private bool _combined_loctime = false;
    private float next_spawn_time = 0f;
    public UnitSpawnerDescriptor unitSpawnerDescriptor;

    public int total_spawns { get; private set; }
    /// <summary>
    /// Counts spawn calls, not single enemies, because one call to spawn can place several enemies.
    /// </summary>
    public int spawns_left { get { return unitSpawnerDescriptor.maxUnitsSpawned - total_spawns; } }
    public float next_wave_in { get { return next_spawn_time - since_last_wave; } }
    
    private Dictionary<string, SpawnStatistics> _stats = new Dictionary<string,SpawnStatistics>();

    internal void init()
    {
        age = 0f;
        _stats = new Dictionary<string, SpawnStatistics>();
        
        int num_units = unitSpawnerDescriptor.unitsInWave.Count;
        
        // Each roster keeps the default chance of 100 and a gain of 0, so all units weigh the
        // same. The ids must be distinct, because Dictionary.Add throws on a repeated key.
        for(int i = 0; i < num_units; i++){
            SpawnpointRoster pr = new SpawnpointRoster();
            pr.id = unitSpawnerDescriptor.unitsInWave[i];
            _stats.Add(pr.id, new SpawnStatistics(pr));
        }

        //First check if defined for combined location and time delay.
        _combined_loctime = unitSpawnerDescriptor.position.x > 0f && unitSpawnerDescriptor.timeDelaySinceLevelStart > 0;
        if (_combined_loctime) //NOTE: Using a combination of time delay and location, we want to wait until location is true before we start ticking
            _started_aging = false;
    }

    internal void tick(float time)
    {
        if (exhausted || !Level.current.initialized || Level.current.isFinshed)
            return;

        // age runs on Time.deltaTime and starts at init unless the combined mode holds it back;
        // waves use the time argument instead.
        if ( _started_aging )
            age += Time.deltaTime;

        if (!did_trigger)
        {
            if (_combined_loctime)
            {
                // NOTE: Using a combination of time delay and location, we want to wait until location is true before we start ticking

                if (!_started_aging)
                {
                    // A diff below 1 means the player is within 1 unit of the spawner's x or past
                    // it. For example, a spawner at 50 and a player at 49.5 give 0.5.
                    float diff = base.transform.position.x - PlayerController.Player.transform.position.x;
                    if (diff < 1f)
					{
						_started_aging = true; 						
					}
                }
                else
                {
                    if (age > unitSpawnerDescriptor.timeDelaySinceLevelStart)
                    {
                        trigger();
                    }
                }
                return;
            }

            // The time check comes first. With no time delay and no positive x, this branch never
            // triggers.
            if (unitSpawnerDescriptor.timeDelaySinceLevelStart > 0 && age > unitSpawnerDescriptor.timeDelaySinceLevelStart)
            {
                trigger();

            }
            else if (unitSpawnerDescriptor.position.x > 0)
            {
                float diff = base.transform.position.x - PlayerController.Player.transform.position.x;
                if (diff < 1f) {
					trigger();
				}

            }
        }
        else
        {
            // After the trigger, a wave spawns whenever the accumulated time reaches the interval
            // that spawn_wave rolled.
            since_last_wave += time;
            if (since_last_wave >= next_spawn_time)
                spawn_wave();
        }
    }

    private void trigger()
    {
        if (did_trigger) return;

        spawn_wave();
        did_trigger = true;
        // With a nextTriggerDistance and units left, the spawner re-arms and moves forward along x
        // so the checks can fire again. For example, a distance of 30 moves it from 50 to 80.
        if (unitSpawnerDescriptor.nextTriggerDistance > 0f && total_spawns < unitSpawnerDescriptor.maxUnitsSpawned)
        {
            exhausted = false;
            did_trigger = false;
            base.transform.position += new Vector3(unitSpawnerDescriptor.nextTriggerDistance, 0f, 0f);           
        }
	}

    private void spawn_wave()
    {
        // nextTriggerTime is scaled by 0.7 to 1.3, so a value of 10 gives 7 to 13 seconds.
        next_spawn_time = UnityEngine.Random.Range(0.7f, 1.3f) * unitSpawnerDescriptor.nextTriggerTime;
        float last_spawn_offset = 0f;

        for (int i = 0; i < unitSpawnerDescriptor.unitsPerWave; i++)
        {
            SpawnStatistics stats = DictionaryExtensions.weighted_dictionary_pick(_stats);

            // A null pick ends the wave early, without resetting since_last_wave and without
            // checking exhaustion.
            if (stats == null)
            {
                Debug.Log("Spawner ran out of enemies to spawn!!!");
                return;
            }

            if (Level.current.danger_level + stats.enemy_def.danger_level <= Level.max_danger_level) 
            {
				// Integer Range excludes its maximum, so rolls run from -10 to 9. A rightSideBias
				// of 0 sends half the spawns right, 10 sends all of them right and -10 sends none.
				int randomNum = UnityEngine.Random.Range(-10, 10);
				bool spawnRight = randomNum < unitSpawnerDescriptor.rightSideBias;
                spawn(stats.enemy_def, spawnRight, last_spawn_offset);
				// Each placed unit pushes the next one out by 2.1 to 7.5 units.
				last_spawn_offset += 3f* UnityEngine.Random.Range(0.7f,2.5f);
				
                stats.on_spawn();

                foreach (KeyValuePair<string, SpawnStatistics> item in _stats)
                    if (item.Value != stats)
                        item.Value.on_not_spawn();
            }

        }

        since_last_wave = 0;

        if (total_spawns >= unitSpawnerDescriptor.maxUnitsSpawned)
        {
            // Once set, this makes tick return immediately.
            exhausted = true;
        }
	}

    private void spawn(EnemyDefinition wut, bool right, float wave_offset)
    {
        total_spawns++;
        SpawnModeDefinition mode = wut.spawn_modes.weighted_probability_pick();
        // The +1 makes count_max reachable, because integer Range excludes its upper bound.
        int num_spawns = UnityEngine.Random.Range(mode.count_min, mode.count_max + 1);
        float individual_offset = 0f;

        List<Enemy> enemies = new List<Enemy>();

        for (int i = 0; i < num_spawns; i++)
        {
            // A single enemy keeps an offset of 0; groups scatter by up to individual_offset on
            // either side.
            if (num_spawns > 1)
                individual_offset = UnityEngine.Random.Range(-1f, 1f) * mode.individual_offset;

            switch (mode.mode)
            {
                case SpawnModeDefinition.Mode.offscreen:
                    float target_x = TestCamControl.x_coord;
                    // Half the screen width plus spawnDistance, measured from the camera's x. For
                    // example, 20 and 2 give 12 units to the right, or to the left when right is
                    // false.
                    float dist = Definitions.game.screenWidthInGameUnits /2 + Definitions.game.spawnDistance;
					if (!right) dist *= -1f;

                    target_x += dist + wave_offset + individual_offset;

                    Enemy enemy0 = spawn_single(wut, target_x, mode);
                    enemies.Add(enemy0);
                    break;

                case SpawnModeDefinition.Mode.at_distance:

                    // at_distance measures from the player, not from the camera.
                    target_x = PlayerController.Player.transform.position.x;
                    float dist_ = UnityEngine.Random.Range(mode.min_distance, mode.max_distance);
                    if (!right)
                        dist_ *= -1f;

                    target_x += dist_ + wave_offset + individual_offset;

                    Enemy enemy = spawn_single(wut, target_x, mode); 
                    enemies.Add(enemy);
                    break;
            }
        }
    }

    private Enemy spawn_single(EnemyDefinition def, float x_coord, SpawnModeDefinition mode = null)
    {
        // The spawner's z is passed as the third coordinate.
        GameObject res = Level.current.instantiate_to_tray(ResourceManager.get_resource(def.prefab_id, ResType.prefab) as GameObject, x_coord, transform.position.z);

        Enemy enemy = res.GetComponentInChildren<Enemy>();
        enemy.inherit_definition(def);

        if (mode != null)
            enemy.inherit_spawn_mode(mode);

        return enemy;
    }
}
