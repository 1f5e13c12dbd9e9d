using System.Linq;
using EnumExtensions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class J24_Status : GameTest
{
	/// <summary>Level started with its story skipped and objectives closed; the waves held back.</summary>
	void StartLevel()
	{
		LoadLevel("lvl_train1_1", () => { CloseFirstMapHint(); UnityEngine.Random.InitState(24); }, holdBackSpawns: true);
		StartPlay();
	}

	static float Walked(Enemy enemy, int frames)
	{
		float x = enemy.transform.position.x;
		EngineLoop.Step(frames);
		return Mathf.Abs(enemy.transform.position.x - x);
	}

	[Fact]
	public void J24_CurseSlowsAndKickStunsAnEnemyUntilEachExpires()
	{
		StartLevel();
		Enemy skeleton = Spawn("skeleton_enemy", 40);
		EngineLoop.Step(10);
		float free = Walked(skeleton, 15);
		Assert.True(free > 1f);

		// The curse halves the walk and raises the damage taken by half, for its 5 seconds.
		Modifier.Attach(skeleton, Definitions.modifier("curse"));
		Assert.Equal(0.5f, skeleton.status.moveSpeed, 3);
		Assert.Equal(1.5f, skeleton.status.receicedDamage, 3);
		Assert.InRange(Walked(skeleton, 15) / free, 0.45f, 0.55f);
		EngineLoop.Step(150);
		Assert.Equal(1f, skeleton.status.moveSpeed, 3);

		// At the player: the kick stuns it (no move, no attack), the player stands for the kick.
		StepUntil(() => skeleton.blocked_left, 600);
		GlobalEventManager.Events.requestMeleeAttack();
		Assert.Equal(0, PlayerController.Player.status[ModifierType.can_move]);
		EngineLoop.Step(12);
		Assert.Equal(1, PlayerController.Player.status[ModifierType.can_move]);
		Assert.Equal(0, skeleton.status[ModifierType.can_move]);
		Assert.Equal(0, skeleton.status[ModifierType.can_attack]);
		int damage = PersistantData.Data.current.totalDamage;
		EngineLoop.Step(20);
		Assert.Equal(0, skeleton.TryMove(6));
		Assert.Equal(damage, PersistantData.Data.current.totalDamage);
		EngineLoop.Step(30);
		Assert.Equal(1, skeleton.status[ModifierType.can_move]);
		Assert.Equal(1, skeleton.status[ModifierType.can_attack]);
	}

	[Fact]
	public void J24_LatchedSwarmStacksItsSlowByLevelAndAShakeRemovesIt()
	{
		StartLevel();
		PlayerController player = PlayerController.Player;
		var jane = Dialogs.janeDialogView;

		// swarm_latch (stack mode none): the first latched bat adds a level of -20 % speed and
		// brings the shake tutorial, whose confirm shakes it off.
		Spawn("bat", 20);
		StepUntil(() => jane.gameObject.activeSelf, 600);
		Assert.Equal(80, player.status[ModifierType.move_speed]);
		jane.buttonConfirm.onClick.Invoke();
		EngineLoop.Step(10);
		Assert.Empty(player.FindOccupiedAttachPoints);
		Assert.Equal(100, player.status[ModifierType.move_speed]);

		// Two latched: two levels; a shake removes both.
		Spawn("bat", 20);
		Spawn("bat", -20);
		StepUntil(() => player.FindOccupiedAttachPoints.Length == 2, 600);
		Assert.Equal(60, player.status[ModifierType.move_speed]);
		EngineLoop.Step(30);
		GlobalEventManager.Events.requestMeleeAttack();
		EngineLoop.Step(10);
		Assert.Empty(player.FindOccupiedAttachPoints);
		Assert.Equal(100, player.status[ModifierType.move_speed]);
	}

	static ModifierDefinition Rule(string id, ModStackMode mode, int amount, int maxStacked = 1)
	{
		var def = new ModifierDefinition { id = id, stack_mode = mode, max_stacked = maxStacked, duration = 1f };
		def.modifications.Add(new SingleModificationDefinition { to_modify = ModifierType.inflicted_damage, amount = amount });
		def.on_parse_complete();
		return def;
	}

	[Fact]
	public void J24_StackModesAndImmunities()
	{
		StartLevel();
		Enemy skeleton = Spawn("skeleton_enemy", 40);
		Status status = skeleton.status;

		// stackable: every copy adds; multiple: at most max_stacked copies; single_highest: only a
		// higher level replaces; single_latest: the new one replaces.
		Modifier.Attach(skeleton, Rule("j24_a", ModStackMode.stackable, 10));
		Modifier.Attach(skeleton, Definitions.modifier("j24_a"));
		Assert.Equal(120, status[ModifierType.inflicted_damage]);
		var multiple = Rule("j24_b", ModStackMode.multiple, 5, 2);
		for (int i = 0; i < 3; i++)
			Modifier.Attach(skeleton, multiple);
		Assert.Equal(130, status[ModifierType.inflicted_damage]);
		var highest = Rule("j24_c", ModStackMode.single_highest, 1);
		Modifier.Attach(skeleton, highest, -1, 3);
		Modifier.Attach(skeleton, highest, -1, 2);
		Assert.Equal(133, status[ModifierType.inflicted_damage]);
		Modifier.Attach(skeleton, highest, -1, 4);
		Assert.Equal(134, status[ModifierType.inflicted_damage]);
		Modifier.Attach(skeleton, Definitions.modifier("frenzy"));
		Modifier.Attach(skeleton, Definitions.modifier("frenzy"));
		Assert.Equal(234, status[ModifierType.inflicted_damage]);
		Assert.Equal(2f, status.attackSpeed, 3);

		// All of them expire with their durations.
		EngineLoop.Step(300);
		Assert.Equal(1f, status.inflictedDamage, 3);

		// A definition's immunity refuses the modifier.
		skeleton.definition.immunities.Add("curse");
		skeleton.inherit_definition(skeleton.definition);
		Modifier.Attach(skeleton, Definitions.modifier("curse"));
		Assert.Equal(1f, status.moveSpeed, 3);
		skeleton.definition.immunities.Remove("curse");
	}
}
