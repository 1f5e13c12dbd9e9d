using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class J23_Enemies : GameTest
{
	/// <summary>Boot, the first level from the map, its story skipped and the objectives closed.</summary>
	void StartLevel(bool waves)
	{
		LoadLevel("lvl_train1_1", () =>
		{
			UnityEngine.Random.InitState(23);
			// The first latch's tutorial (shake them off) seen on the map already.
			GlobalEventManager.Events.enemyAttachedToPlayer(null);
			CloseFirstMapHint();
		}, holdBackSpawns: !waves);
		StartPlay();
	}

	/// <summary>Frames with the player kept alive (bosses hit harder than her ten points).</summary>
	static void Play(int frames)
	{
		typeof(PlayerController).GetField("real_max_health", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(PlayerController.Player, 1000);
		for (int i = 0; i < frames; i++)
		{
			EngineLoop.Step();
			PlayerController.Player.currentHealth = PlayerController.Player.maxHealth;
		}
	}

	/// <summary>Raised where the playing animation would raise it.</summary>
	static void RaiseSpineEvent(SpineEnemy enemy, string name)
	{
		Spine.AnimationState state = enemy.skeletonAnimation.AnimationState;
		Enumerable.Range(0, 11).Select(t => state.GetCurrent(t)).First(t => t != null).RaiseEvent(name, 1);
	}

	/// <summary>The live count of the enemy's type, which starts and stops its ambient sound.</summary>
	static int Count(Enemy enemy)
	{
		return (int)typeof(Enemy).GetProperty("specimen_count", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(enemy);
	}

	static void Kill(Enemy enemy)
	{
		for (int i = 0; i < 40 && enemy && !enemy.died; i++)
		{
			enemy.ReceiveDamage(new GenericDamage(PlayerController.Player.transform.position, 200));
			Play(2);
		}
	}

	[Fact]
	public void J23_WaveEnemiesApproachHitAndDieForGoldAndKills()
	{
		StartLevel(true);
		var killed = new List<EnemyDefinition>();
		GlobalEventManager.Events.enemyKilled += d => killed.Add(d);

		// train1_1_a triggers 2 s in: its enemies come from off screen.
		StepUntil(() => Level.current.list_active_enemies.Length > 0, 90);
		Enemy enemy = Level.current.list_active_enemies[0];
		float start = enemy.distance_to_player;
		Assert.True(start > 20);
		Assert.Equal(Level.current.list_active_enemies.Sum(e => e.definition.danger_level), Level.current.danger_level);
		int damage = PersistantData.Data.current.totalDamage;
		for (int i = 0; i < 600 && PersistantData.Data.current.totalDamage == damage; i++)
			Play(1);
		Assert.True(enemy.distance_to_player < 5);
		Assert.True(PersistantData.Data.current.totalDamage > damage);

		int danger = Level.current.danger_level, gold = PersistantData.Data.gold;
		Kill(enemy);
		Assert.True(enemy.died);
		Assert.Equal(danger - enemy.definition.danger_level, Level.current.danger_level);
		Assert.True(PersistantData.Data.gold > gold);
		Assert.Equal(1, PersistantData.Data.current.allKills);
		Assert.Equal(1, PersistantData.Data.current.killsPerEnemy[enemy.definition.stats_id]);
		Assert.Equal(new[] { enemy.definition }, killed);
		Assert.Empty(LoggedExceptions);
	}

	// Each enemy class from its definition, spawned 25 to the right of the player: what it must do.
	// a: comes closer; h: hits the player (damage or knockback); s: brings other enemies; d: dies to damage with gold and a
	// kill counted; m: turns into the named enemy; l: launched as a spawn attack or SpecialSpawner does;
	// e: its animation raises the named Spine event now and then.
	static readonly (string id, string does)[] Classes =
	{
		("skeleton_enemy", "a h d"),     // SkeletonEnemy, SimpleAI
		("skunkman", "a h d"),           // SpineEnemy, SimpleSpineAI
		("bruiser", "a h d"),            // Bruiser, BruiserAI
		("babuska_1", "a d"),            // SpineEnemy, BabuskaAI: explodes (and dies) once close
		("bartender", "e:Projectile h d"),            // SpineEnemy, BartenderAI
		("bigfoot_boss", "a h d"),       // Bigfoot, BigfootAI
		("coyote", "a h d"),             // Coyote, PuppyAI: sits, then explodes
		("lincoln_boss", "a h d"),       // EnemyLincoln, LincolnAI
		("napoleon", "a h d"),           // SpineEnemy, NapoleonAI
		("napoleon_bowels", "m:napoleon_2"), // NapoleonBowelsAI: grows into Napoleon
		("napoleon_bowels_2", "m:napoleon_2"), // NapoleonBowels2AI
		("queen", "h d"),                // Queen, QueenAI
		("rasputin", "e:spawnBabuska a s d"),           // SpineEnemy, RasputinAI: summons babuskas
		("bat", "a h d"),                // Bat, SwarmAI: latches on and bites
		("killer_bunny", "a h d"),       // KillerBunny, SwarmAI
		("raccoon", "l a h d"),            // Raccoon
		("voodoochick", "h d"),          // SpineEnemy, VoodooAI: casts from afar
		("vampire_cowboy_crawler", "a h d"), // Zonbi, ZonbiAI
		("buffalo_bill_charger", "a h d"),   // GenericEnemy, ZonbiAI
		("vampire_cowboy", "a h d"),     // Vampire, SimpleAI
		("vampire_cowboy_coffin", "a m:vampire_cowboy"), // GenericEnemy: breaks open
		("curse_orb", "d"),              // Orb
	};

	[Fact]
	public void J23_EachEnemyClassApproachesAttacksAndDiesOrMorphs()
	{
		StartLevel(false);
		var failures = new List<string>();
		foreach (var (id, does) in Classes)
		{
			var flags = does.Split(' ');
			// The bartender stays put and its bottle comes down 27 units from its hand: on the player from 24.
			Enemy enemy = Spawn(id, id == "bartender" ? 24 : 25);
			if (flags.Contains("l"))
				enemy.Invoke("launched", 0.05f);
			int kills = PersistantData.Data.current.allKills, gold = PersistantData.Data.gold;
			int damage = PersistantData.Data.current.totalDamage;
			string spineEvent = flags.FirstOrDefault(f => f.StartsWith("e:"));
			float closest = 25;
			bool hit = false;
			PlayerController.Player.knockback_left = 0;
			var others = new HashSet<string>();
			for (int i = 0; i < 300 && enemy && !enemy.died; i++)
			{
				Play(1);
				if (spineEvent != null && enemy && i % 30 == 29)
					RaiseSpineEvent((SpineEnemy)enemy, spineEvent.Substring(2));
				if (enemy)
					closest = Mathf.Min(closest, enemy.distance_to_player);
				hit |= PlayerController.Player.knockback_left != 0 || PersistantData.Data.current.totalDamage > damage;
				foreach (Enemy other in Object.FindObjectsOfType<Enemy>())
					if (other.definition.id != id)
						others.Add(other.definition.id);
			}
			string morph = flags.FirstOrDefault(f => f.StartsWith("m:"));
			if (flags.Contains("a") && closest > 15)
				failures.Add(id + " did not approach (" + closest + ")");
			if (flags.Contains("h") && !hit)
				failures.Add(id + " did not hit the player");
			if (flags.Contains("s") && others.Count == 0)
				failures.Add(id + " brought no others");

			if (morph == null || enemy)
				Kill(enemy);
			if (morph != null && !Object.FindObjectsOfType<Enemy>().Any(e => e.definition.id == morph.Substring(2)))
				failures.Add(id + " did not turn into " + morph);
			if (flags.Contains("d") && (PersistantData.Data.current.allKills == kills || PersistantData.Data.gold == gold))
				failures.Add(id + " did not die for gold and a kill");
			foreach (Enemy e in Object.FindObjectsOfType<Enemy>())
				Object.Destroy(e.gameObject);
			EngineLoop.Step();
		}
		Assert.True(failures.Count == 0, string.Join("; ", failures));
		Assert.Empty(LoggedExceptions);
	}

	[Fact]
	public void J23_DamageTypesDropWeightsStragglersAlliesAndSpawnsOnDeath()
	{
		StartLevel(false);
		Enemy skeleton = Spawn("skeleton_enemy", 25);
		Play(2);

		// A damage modifier counts only against a type the enemy has (skeletons are "Regular").
		var versusOther = new GenericDamage(Vector3.zero, 10);
		versusOther.add_modifier("Boss", 1000);
		skeleton.ReceiveDamage(versusOther);
		Assert.InRange(skeleton.hit_points, 17, 23);
		var versusRegular = new GenericDamage(Vector3.zero, 2);
		versusRegular.add_modifier("Regular", 300);
		int hp = skeleton.hit_points;
		skeleton.ReceiveDamage(versusRegular);
		Assert.InRange(hp - skeleton.hit_points, 4, 7);

		// The player's gold-drop buff raises each enemy's coin weight, not the definition's.
		PlayerController.Player.buffs[CostumeBuffDefinition.Type.GOLD_DROP_CHANCE] = 0.5f;
		Spawn("skeleton_enemy", 30);
		Spawn("skeleton_enemy", 35);
		Assert.Equal(30, Definitions.enemy("skeleton_enemy").drop_options.Single(o => o.item == "coins").weight);
		foreach (Enemy e in Object.FindObjectsOfType<Enemy>())
			Object.Destroy(e.gameObject);
		Play(1);
		Level.current.danger_level = 0;

		// A straggler frozen off screen behind the player, then pushed past the despawn distance,
		// leaves once: its danger level is taken off once.
		Enemy straggler = Spawn("skeleton_enemy", -45);
		Play(2);
		int skeletons = Count(straggler);
		straggler.receive_freeze(20);
		var caught = typeof(Enemy).GetField("caught_offscreen", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		StepUntil(() => (int)caught.GetValue(straggler) == 5, 300);
		straggler.transform.position = new Vector3(-120, 0, 0);
		Play(35);
		Assert.False(straggler);
		Assert.Equal(0, Level.current.danger_level);
		Assert.Equal(skeletons - 1, Count(straggler));

		// The allied skeleton, beside the player, cuts down the enemies that come at her.
		Enemy ally = Spawn("skeleton_ally", 5);
		Enemy foe = Spawn("skeleton_enemy", 30);
		for (int i = 0; i < 450 && foe.hit_points == foe.definition.hit_points; i++)
			Play(1);
		Assert.True(foe.hit_points < foe.definition.hit_points);

		// A vampire's SpecialSpawner may let a crawler out when it dies.
		Enemy vampire = Spawn("vampire_cowboy", 20);
		vampire.GetComponent<SpecialSpawner>().trigger_chance = 100;
		Play(2);
		Kill(vampire);
		Play(5);
		Assert.Contains(Object.FindObjectsOfType<Enemy>(), e => e.definition.id == "vampire_cowboy_crawler" && !e.died);

		// A Summoner placed in the level brings its enemy in its spawn mode, then leaves.
		Summoner summoner = new GameObject("Summoner").AddComponent<Summoner>();
		summoner.summon_what = "raccoon";
		summoner.transform.position = new Vector3(15, 0, 0);
		Play(2);
		Assert.False(summoner);
		Assert.Contains(Object.FindObjectsOfType<Enemy>(), e => e.definition.id == "raccoon");
		Assert.Empty(LoggedExceptions);
	}

	[Fact]
	public void J23_MorphsKeepCountsHeightAndAnimation()
	{
		StartLevel(false);
		// A frozen skunkman morphed in place (same prefab): counted once still, and its animation runs again.
		SpineEnemy skunkman = (SpineEnemy)Spawn("skunkman", 25);
		Enemy skeleton = Spawn("skeleton_enemy", 30);
		Play(2);
		int skunkmen = Count(skunkman), skeletons = Count(skeleton);
		skunkman.receive_freeze(20);
		skunkman.SendMessage("morph", "skunkman");
		skeleton.SendMessage("morph", "skeleton_enemy");
		Play(5);
		Assert.Equal(skunkmen, Count(skunkman));
		Assert.Equal(skeletons, Count(skeleton));
		Assert.Equal(1f, skunkman.skeletonAnimation.timeScale);

		// A coffin broken open 3 above the ground, and a skunkman turned into another prefab there:
		// the vampire stands where they were.
		foreach (Enemy e in Object.FindObjectsOfType<Enemy>())
			Object.Destroy(e.gameObject);
		Play(1);
		Enemy coffin = Spawn("vampire_cowboy_coffin", 25);
		Enemy raised = Spawn("skunkman", 35);
		Play(2);
		coffin.transform.position += new Vector3(0, 3, 0);
		raised.transform.position += new Vector3(0, 3, 0);
		Kill(coffin);
		raised.SendMessage("morph", "vampire_cowboy");
		Play(1);
		var vampires = Object.FindObjectsOfType<Enemy>().Where(e => e.definition.id == "vampire_cowboy").ToList();
		Assert.Equal(2, vampires.Count);
		Assert.All(vampires, v => Assert.Equal(3f, v.transform.position.y, 1));
		Assert.Empty(LoggedExceptions);
	}

	[Fact]
	public void J23_GroupSpawnsSpreadOutEachEnemy()
	{
		StartLevel(true);
		// Each spawn of the first wave brings a group of three, each 4 or less either side of the spot.
		foreach (string id in new[] { "skeleton_enemy", "vampire_cowboy" })
		{
			SpawnModeDefinition mode = Definitions.enemy(id).spawn_modes[0];
			mode.count_min = mode.count_max = 3;
			mode.individual_offset = 4;
		}
		StepUntil(() => Level.current.list_active_enemies.Length > 0, 90);
		float[] xs = Level.current.list_active_enemies.Select(e => e.transform.position.x).ToArray();
		Assert.Equal(6, xs.Length);
		Assert.Equal(6, xs.Distinct().Count());
	}

	[Fact]
	public void J23_FrozenBossHoldsAndBartenderSetsUpInAnyOrder()
	{
		StartLevel(false);
		// A frozen Napoleon does not walk on; a skunkman killed meanwhile leaves the boss on deck.
		SpineEnemy napoleon = (SpineEnemy)Spawn("napoleon", 40);
		Play(2);
		napoleon.receive_freeze(20);
		float x = napoleon.transform.position.x;
		Kill(Spawn("skunkman", 30));
		Play(30);
		Assert.Equal(x, napoleon.transform.position.x);
		Assert.True(Level.current.bossOnDeck);
		Object.Destroy(napoleon.gameObject);

		// A bartender whose Fist is listed before its Bottle still hits with its bottles.
		Definitions.enemy("bartender").attacks.Reverse();
		SpineEnemy bartender = (SpineEnemy)Spawn("bartender", 24);
		int damage = PersistantData.Data.current.totalDamage;
		for (int i = 0; i < 300 && PersistantData.Data.current.totalDamage == damage; i++)
		{
			Play(1);
			if (i % 30 == 29)
				RaiseSpineEvent(bartender, "Projectile");
		}
		Assert.True(PersistantData.Data.current.totalDamage > damage);
		Assert.Empty(LoggedExceptions);
	}
}
