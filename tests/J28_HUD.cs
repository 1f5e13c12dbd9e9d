using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

public class J28_HUD : GameTest
{
	static void Press(string button)
	{
		EventTrigger trigger = GameObject.Find(button).GetComponent<EventTrigger>();
		trigger.OnPointerDown(null);
		trigger.OnPointerUp(null);
		EngineLoop.Step(1);
	}

	static DialogView Dialog()
	{
		return GameObject.Find("DialogService").GetComponent<DialogService>().dialogView;
	}

	static string[] Messages()
	{
		return Object.FindObjectsOfType<ScreenInfo>().Where(i => i.gameObject.activeInHierarchy).Select(i => i.label.text).ToArray();
	}

	[Fact]
	public void J28_HUDShowsHealthGoldAmmoReloadAndMessages()
	{
		LoadLevel("lvl_train1_1_hard", J20_Level.TutorialsSeen);
		J20_Level.StartPlay();
		Level.current.disable_spawns = true;
		HUDController hud = HUDController.HUD;
		PlayerController player = PlayerController.Player;
		EngineLoop.Step(30);
		Assert.Equal(1f, hud.canvasGroup.alpha);

		// Health: the bar slides to the new fraction; the hit says OUCH!
		player.ReceiveDamage(new GenericDamage(player.transform.position, 4), 1f);
		Assert.Contains("OUCH!", Messages());
		EngineLoop.Step(20);
		Assert.Equal((float)player.currentHealth / player.maxHealth, hud.healthBar.fillAmount, 3);
		Assert.Equal(Color.red, hud.healthBar.color);

		// Gold counts up to the new total.
		PersistantData.Data.gold += 25;
		EngineLoop.Step(30);
		Assert.Equal(PersistantData.Data.gold.ToString(), hud.currencyCount.text);

		// Ammo: the count and one indicator per round left in the clip; a reload refills them.
		Weapon pistols = player.currentWeapon;
		Assert.Equal(pistols.current_ammo_count.ToString(), hud.ammoCount.text);
		Assert.Equal(12, hud.ammoIndicatorGroup.childCount);
		Input.SetKey(KeyCode.Z, true);
		StepUntil(() => pistols.fired_since_last_reload == 3);
		Input.SetKey(KeyCode.Z, false);
		Assert.Equal(pistols.current_ammo_count.ToString(), hud.ammoCount.text);
		Assert.Equal(9, hud.ammoIndicatorGroup.childCount);
		Input.SetKey(KeyCode.Z, true);
		StepUntil(() => pistols.fired_since_last_reload == 0);
		Input.SetKey(KeyCode.Z, false);
		Assert.Contains("RELOAD!", Messages());
		EngineLoop.Step(45);
		Assert.Equal(12, hud.ammoIndicatorGroup.childCount);

		// An empty weapon turns the ammo red and says EMPTY!.
		pistols.current_ammo_count = 1;
		EngineLoop.Step(45);
		Input.SetKey(KeyCode.Z, true);
		EngineLoop.Step(2);
		Input.SetKey(KeyCode.Z, false);
		Assert.Equal("0", hud.ammoCount.text);
		Assert.Equal(Color.red, hud.ammoIcon.color);
		Assert.Contains("EMPTY!", Messages());

		// The kick button shows the kick's cooldown.
		Press("Button:Kick");
		Assert.True(hud.kickCooldown.cooldown > 0.5f);
		EngineLoop.Step(15);
		Assert.Equal(0f, hud.kickCooldown.cooldown);
	}

	[Fact]
	public void J28_PauseMenuConfirmsRetryMenuAndShopThroughDialogs()
	{
		LoadLevel("lvl_train1_1_hard", J20_Level.TutorialsSeen);
		J20_Level.StartPlay();
		HUDController hud = HUDController.HUD;

		Press("Button:Pause");
		Assert.True(hud.pausePanel.activeSelf);
		Press("Button:Resume");
		Assert.False(hud.pausePanel.activeSelf);
		Assert.False(Level.current.paused);

		// Retry and back to menu ask first; cancelled, the level goes on.
		Press("Button:Pause");
		Press("Button:Retry");
		Assert.True(Dialog().gameObject.activeSelf);
		Assert.StartsWith("Are you sure you want to restart?", Dialog().labelMessage.text);
		Dialog().buttonCancel.onClick.Invoke();
		Press("Button:BackToMenu");
		Assert.StartsWith("Are you sure you want to go back to menu?", Dialog().labelMessage.text);
		Dialog().buttonCancel.onClick.Invoke();
		EngineLoop.Step(5);
		Assert.Equal(Campaign.LEVEL_SCENE, EngineLoop.LoadedScene);

		// Back to the shop, confirmed: the level counts as failed and the map opens on the shop.
		Press("Button:BackToShop");
		Dialog().buttonConfirm.onClick.Invoke();
		Assert.True(PersistantData.Data.straightToShop);
		Assert.Equal(1, PersistantData.Data.levels["lvl_train1_1_hard"].failed);
		StepUntil(() => EngineLoop.LoadedScene == Scenes.FirstScreen);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void J28_SurvivalShowsTheScoreAndRetryRestartsTheLevel()
	{
		// The achievements manager hooks the event hub once per process; a test's hub is new. The
		// old manager leaves the static EventManager with it (else two managers show each plate).
		typeof(AchievementsManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		typeof(EventManager).GetField("init", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		LoadLevel("lvl_train1_survival", () => { J20_Level.TutorialsSeen(); PersistantData.Data.gameMode = GameMode.SURVIVAL; });
		J20_Level.StartPlay();
		HUDController hud = HUDController.HUD;
		Assert.Equal("SCORE:", hud.timerLabel.text);

		// A kill, as the enemy reports it, adds its score points.
		EnemyDefinition skeleton = Definitions.enemy("skeleton_enemy");
		GlobalEventManager.Events.enemyKilled(skeleton);
		Assert.Equal(skeleton.score_points, PersistantData.Data.score);
		Assert.Equal(skeleton.score_points.ToString(), hud.timer.text);

		// Retry, confirmed, loads the level again.
		Press("Button:Pause");
		Press("Button:Retry");
		Dialog().buttonConfirm.onClick.Invoke();
		Assert.Equal("STATUS_RESET", DataLoader.Data.sessionData.status);
		StepUntil(() => ScenesLoaded.Count(s => s == Campaign.LEVEL_SCENE) == 2);
		Assert.DoesNotContain(Scenes.FirstScreen, ScenesLoaded.SkipWhile(s => s != Campaign.LEVEL_SCENE));
	}
}
