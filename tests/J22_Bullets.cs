using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>A level object on the enemies' layer that records the hits it takes.</summary>
public class TestTarget : LevelObject
{
	public float damageTaken;
	public int hits;
	public float knockback;

	/// <summary>A 2 x 6 box on layer 21 standing in the level at x.</summary>
	public static TestTarget Place(float x)
	{
		GameObject go = new GameObject("TestTarget");
		go.layer = 21;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 3f, 0f);
		box.size = new Vector3(2f, 6f, 2f);
		TestTarget target = go.AddComponent<TestTarget>();
		go.AddToTray(x);
		return target;
	}

	protected override void Start()
	{
	}

	public override void ReceiveDamage(IDamageInflicter source, float modifier = 1)
	{
		hits++;
		damageTaken += source.damage * modifier;
	}

	public override void ReceiveKnockback(float amount, Vector3 source_pos, bool isMorphed = false)
	{
		knockback += amount;
	}

	public override int maxHealth
	{
		get { return 100; }
	}
}

public class J22_Bullets : GameTest
{
	static Bullet Fire(string bulletId, int damage)
	{
		PlayerController player = PlayerController.Player;
		return PlayerController.SpawnBullet(bulletId, Definitions.bullet(bulletId), player.muzzle, player, 1 << 21, damage);
	}

	[Fact]
	public void J22_HitscanFromThePoolAndProjectilesHitTheirTargets()
	{
		LoadLevel("lvl_train1_1_hard", MarkTutorialsSeen, holdBackSpawns: true);
		StartPlay();
		float x = PlayerController.Player.transform.position.x;
		TestTarget target = TestTarget.Place(x + 10f);
		TestTarget far = TestTarget.Place(x + 100f);
		EngineLoop.Step(2);

		// A hitscan bullet hits the first target ahead within range, then goes back to the pool
		// and is handed out again for the next shot.
		Bullet shot = Fire("pistol_bullet", 10);
		EngineLoop.Step(1);
		Assert.Equal(1, target.hits);
		Assert.Equal(10f, target.damageTaken);
		Assert.Equal(0, far.hits);
		EngineLoop.Step(8);
		Assert.False(shot.gameObject.activeSelf);
		Assert.Same(shot, Fire("pistol_bullet", 10));
		EngineLoop.Step(1);
		Assert.Equal(2, target.hits);

		// Five shotgun beams, weaker with distance; the shot shakes the screen.
		target.hits = 0;
		target.damageTaken = 0;
		Fire("shotgun_pellets", 10);
		EngineLoop.Step(1);
		Assert.Equal(5, target.hits);
		Assert.InRange(target.damageTaken, 1f, 49f);

		// An arrow flies and hits a target once, with its knockback.
		target.hits = 0;
		target.knockback = 0;
		Bullet arrow = Fire("bone_arrow", 30);
		EngineLoop.Step(15);
		Assert.Equal(1, target.hits);
		Assert.InRange(target.knockback, 5f, 7f);
		Assert.True(arrow.transform.position.x > x + 20f);

		// A fish rocket hits, stuns, falls and explodes, hurting what stands around it.
		target.hits = 0;
		Bullet rocket = Fire("fish_rocket", 60);
		EngineLoop.Step(30);
		Assert.Equal(2, target.hits);
		Assert.Equal(0, target.status[ModifierType.can_move]);
		Assert.True(rocket == null);
	}

	[Fact]
	public void J22_ClusterSemiGuidedAndFreezingKinds()
	{
		LoadLevel("lvl_train1_1_hard", MarkTutorialsSeen, holdBackSpawns: true);
		StartPlay();
		PlayerController player = PlayerController.Player;
		float x = player.transform.position.x;
		TestTarget target = TestTarget.Place(x + 10f);
		EngineLoop.Step(2);

		// A cluster bomb bursts at once into four shards sharing its damage.
		LevelObject.spawn_bullet("bomb", Definitions.bullet("cluster_bomb"), player.muzzle, null, 1 << 21, 40, 1);
		EngineLoop.Step(10);
		Assert.Equal(4, target.hits);
		Assert.Equal(40f, target.damageTaken);

		// A semi-guided shell marks the player's place, waits, arcs there and blasts the player and
		// what stands within its radius, sparing what stands beyond.
		TestTarget near = TestTarget.Place(x + 4f);
		TestTarget beyond = TestTarget.Place(x - 20f);
		Transform launcher = new GameObject("Launcher").transform;
		launcher.position = new Vector3(x + 30f, 5f, 0f);
		int health = player.currentHealth;
		LevelObject.spawn_bullet("shell", Definitions.bullet("semi_guided_shell"), launcher, null, 1 << 20, 3, -1);
		EngineLoop.Step(2);
		Assert.NotNull(GameObject.Find("target_indicator(Clone)"));
		EngineLoop.Step(20);
		Assert.Equal(health, player.currentHealth);
		StepUntil(() => GameObject.Find("target_indicator(Clone)") == null, 120);
		Assert.True(player.currentHealth < health);
		Assert.Equal(1, near.hits);
		Assert.Equal(0, beyond.hits);

		// A freezing bolt freezes the enemy it hits for its freeze time.
		Enemy bat = Level.current.instantiate_to_tray(Resources.Load<GameObject>("enemies/bat"), x + 15f).GetComponent<Enemy>();
		bat.inherit_definition(Definitions.enemy("bat"));
		EngineLoop.Step(2);
		Bullet bolt = PlayerController.SpawnBullet("bolt", Definitions.bullet("freeze_bolt"), player.muzzle, player, 1 << 21, 1);
		typeof(Freezer).GetField("freeze_time", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bolt.GetComponent<Freezer>(), 2f);
		EngineLoop.Step(10);
		float frozen = (float)typeof(Enemy).GetField("freeze_time_left", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bat);
		Assert.InRange(frozen, 1f, 2f);
	}

	[Fact]
	public void J22_ProjectilesHitWhatTheyReachAndFlyFlatWhileSpinningAndBeamsSpreadInTheirCone()
	{
		LoadLevel("lvl_train1_1_hard", () => { MarkTutorialsSeen(); UnityEngine.Random.InitState(22); }, holdBackSpawns: true);
		StartPlay();
		float x = PlayerController.Player.transform.position.x;
		TestTarget target = TestTarget.Place(x + 10f);
		EngineLoop.Step(2);

		// An arrow hits the target when it gets there, not while still several units short.
		Bullet arrow = Fire("bone_arrow", 30);
		EngineLoop.Step(1);
		Assert.True(arrow.transform.position.x < x + 8f);
		Assert.Equal(0, target.hits);
		EngineLoop.Step(10);
		Assert.Equal(1, target.hits);

		// A spinning arrow keeps flying level along its line.
		((MaterialBulletDefinition)Definitions.bullet("bone_arrow")).rotation = 360;
		Bullet spinning = Fire("bone_arrow", 30);
		Vector3 start = spinning.transform.position;
		EngineLoop.Step(10);
		Assert.Equal(start.y, spinning.transform.position.y, 2);
		Assert.True(spinning.transform.position.x > start.x + 20f);

		// Shotgun beams spread over a 30 degree cone: some of the five miss the far target.
		Object.Destroy(target.gameObject);
		Object.Destroy(spinning.gameObject);
		TestTarget far = TestTarget.Place(x + 30f);
		EngineLoop.Step(2);
		((ImmediateBulletDefinition)Definitions.bullet("shotgun_pellets")).fire_cone_degrees = 30;
		Fire("shotgun_pellets", 10);
		EngineLoop.Step(1);
		Assert.InRange(far.hits, 1, 4);
	}
}
