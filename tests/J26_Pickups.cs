using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class J26_Pickups : GameTest
{
	/// <summary>Level started with its story skipped and objectives closed; the waves held back.</summary>
	void StartLevel()
	{
		LoadLevel("lvl_train1_1", () => UnityEngine.Random.InitState(26), holdBackSpawns: true);
		StartPlay();
	}

	static void Shoot(Enemy enemy, int damage)
	{
		enemy.ReceiveDamage(new GenericDamage(PlayerController.Player.transform.position, damage));
	}

	/// <summary>The player walks over each pickup once it has landed and turned active (past the level
	/// start a tutorial hint may pop up: the player taps it away).</summary>
	static void Collect()
	{
		var jane = Dialogs.janeDialogView;
		EngineLoop.Step(45);
		foreach (Pickup pickup in Object.FindObjectsOfType<Pickup>())
		{
			if (!pickup)
				continue;
			PlayerController.Player.transform.position = new Vector3(pickup.transform.position.x, 0, 0);
			EngineLoop.Step(2);
			if (jane.gameObject.activeSelf)
				jane.buttonConfirm.onClick.Invoke();
		}
		EngineLoop.Step(40);
	}

	[Fact]
	public void J26_AKilledEnemyDropsCoinsThePlayerPicksUp()
	{
		StartLevel();
		// A third of the skeletons drop coins (drop "coins": a Dispenser of five coin pickups).
		for (int i = 0; i < 20 && Object.FindObjectsOfType<Dispenser>().Length == 0 && Object.FindObjectsOfType<Pickup>().Length == 0; i++)
		{
			Enemy skeleton = Spawn("skeleton_enemy", 10);
			EngineLoop.Step(2);
			Shoot(skeleton, 200);
		}
		EngineLoop.Step();
		Assert.Empty(Object.FindObjectsOfType<Dispenser>());
		Assert.Equal(5, Object.FindObjectsOfType<SimplePickup>().Count(p => p.kind == Pickup.Kind.gold));

		int gold = PersistantData.Data.gold;
		Collect();
		Assert.Equal(gold + 5, PersistantData.Data.gold);
		Assert.Empty(Object.FindObjectsOfType<Pickup>());
	}

	[Fact]
	public void J26_HealthDropsAndAKickedHeadThatKnocksAnEnemyDown()
	{
		StartLevel();
		PlayerController player = PlayerController.Player;

		// health_drop dispenses health and multi pickups (the multi picks health or shotgun ammo).
		player.currentHealth = 1;
		Utility.GenerateDrop(new DropOption { item = "health_drop", amount = 4 }, 5);
		EngineLoop.Step();
		Pickup[] drops = Object.FindObjectsOfType<Pickup>();
		Assert.Equal(4, drops.Length);
		Assert.Contains(drops, d => d is MultiPickup);
		Collect();
		Assert.True(player.currentHealth > 1);
		Assert.True(Object.FindObjectsOfType<Pickup>().Length < drops.Length);

		// A vampire's head shot off falls as a chunk the player can kick into another enemy.
		player.transform.position = Vector3.zero;
		Enemy vampire = Spawn("vampire_cowboy", 3);
		EngineLoop.Step(5);
		Shoot(vampire, 100);
		Assert.True(vampire.died);
		ProjectileChunk head = Object.FindObjectsOfType<ProjectileChunk>().Single(c => c.gameObject.layer == 26);
		Enemy skeleton = Spawn("skeleton_enemy", 16);
		StepUntil(() => skeleton.distance_to_player < 12);
		head.transform.position = player.transform.position + new Vector3(1, 1, 0);
		player.flipDirection = 1;
		GlobalEventManager.Events.requestMeleeAttack();
		StepUntil(() => skeleton.died, 150);
	}

	[Fact]
	public void J26_SpinningBodyPartsKeepTheirFlightLine()
	{
		StartLevel();
		Enemy skeleton = Spawn("skeleton_enemy", 10);
		EngineLoop.Step(2);
		Shoot(skeleton, 200);
		EngineLoop.Step(3);
		Chunk[] parts = Object.FindObjectsOfType<Chunk>().Where(c => !(c is ProjectileChunk)).ToArray();
		Assert.NotEmpty(parts);

		// A flying part keeps its sideways speed while it spins (gravity only bends it down).
		EngineLoop.Step(1);
		var before = parts.Select(c => c.transform.position).ToArray();
		EngineLoop.Step(1);
		var middle = parts.Select(c => c.transform.position).ToArray();
		EngineLoop.Step(1);
		int flying = 0;
		for (int i = 0; i < parts.Length; i++)
		{
			if (parts[i] && before[i].y > 0 && middle[i].y > 0 && parts[i].transform.position.y > 0)
			{
				flying++;
				Assert.Equal(middle[i].x - before[i].x, parts[i].transform.position.x - middle[i].x, 3);
			}
		}
		Assert.True(flying > 0);
	}
}
