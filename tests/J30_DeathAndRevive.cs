/*
 * Tests the revive flow after the player dies: a video revive when an ad is ready, a gem revive
 * when none is, and the Death screen that fails the level when the player declines.
 * Advertisement.ready and Advertisement.result are static settings that the tests change. Dispose
 * puts them back to ready and Finished before the base clean-up, so the next test begins with a
 * video that can be shown and watched. Die is called at each point where the player must die.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class J30_DeathAndRevive : GameTest
{
	public override void Dispose()
	{
		Advertisement.ready = true;
		// Restored together with ready, so a later video revive gets a watched result.
		Advertisement.result = ShowResult.Finished;
		base.Dispose();
	}

	static void Die()
	{
		var player = PlayerController.Player;
		// 100000 damage is well above any health the player could have, so a single hit kills from
		// full health.
		player.ReceiveDamage(new GenericDamage(player.transform.position, 100000, string.Empty), 1f);
		Assert.Equal(0, player.currentHealth);
		// Two frames let the death be handled and either the revive screen or the Death screen
		// open.
		EngineLoop.Step(2);
	}

	[Fact]
	public void J30_VideoReviveThenDeclineToTheDeathScreenAndLevelFailed()
	{
		Boot();
		Advertisement.ready = true;
		StartLevelFromMap("lvl_swamp_1", holdBackSpawns: true);
		StartPlay();
		var hud = HUDController.HUD;
		var revive = hud.reviveScreen;

		Die();
		Assert.True(revive.gameObject.activeSelf);
		Assert.Equal("Video Revive!", revive.labelTitle.text);
		revive.buttonRevive.onClick.Invoke();
		EngineLoop.Step(2);
		Assert.False(revive.gameObject.activeSelf);
		// A video revive restores full health rather than adding a fixed amount.
		Assert.Equal(PlayerController.Player.maxHealth, PlayerController.Player.currentHealth);
		Assert.Equal(1, DataLoader.Data.sessionData.reviveCountVideo);

		// Declined: the Death screen, whose tap fails the level back to the map.
		Die();
		// Declining closes the revive screen at once, with no frame step, and the objective screen
		// takes its place.
		revive.buttonCancel.onClick.Invoke();
		Assert.False(revive.gameObject.activeSelf);
		Assert.True(hud.objectiveScreen.gameObject.activeSelf);
		Assert.Equal("FAILED!", hud.objectiveScreen.objective1.text);
		hud.objectiveScreen.maskTrigger.OnPointerDown(null);
		StepUntil(() => EngineLoop.LoadedScene == Scenes.FirstScreen);
		// Failing adds to the level's failed count and leaves completed at zero.
		Assert.Equal(1, PersistantData.Data.levels["lvl_swamp_1"].failed);
		Assert.Equal(0, PersistantData.Data.levels["lvl_swamp_1"].completed);
	}

	[Fact]
	public void J30_GemReviveOffersGemsWhenShortAndRevivesAreLimited()
	{
		Boot();
		Advertisement.ready = false;
		StartLevelFromMap("lvl_swamp_1", holdBackSpawns: true);
		StartPlay();
		var revive = HUDController.HUD.reviveScreen;
		int offers = 0;
		// Counts the promotion requests the revive screen raises when the player cannot afford the
		// gem price.
		GlobalEventManager.Events.requestPromotion += (item, link) => offers++;

		// 5 gems, the revive costs 10: the gem packs are offered and the player stays dead.
		PersistantData.Data.gems = 5;
		Die();
		Assert.Equal("Revive for Gems!", revive.labelTitle.text);
		// The label shows the price over the gems held: 10 needed, 5 owned.
		Assert.Equal("10 / 5", revive.labelRevive.text);
		revive.buttonRevive.onClick.Invoke();
		Assert.True(offers > 0);
		Assert.Equal(0, PlayerController.Player.currentHealth);
		// A refused gem revive spends nothing.
		Assert.Equal(5, PersistantData.Data.gems);

		// The open screen polls for a video and switches its offer when one is ready.
		Advertisement.ready = true;
		// Sixty frames give the open screen time to notice that a video has become ready.
		EngineLoop.Step(60);
		Assert.Equal("Video Revive!", revive.labelTitle.text);
		Advertisement.ready = false;

		// With enough gems each revive costs 10; after the third revive death is final.
		PersistantData.Data.gems = 35;
		Assert.Equal("10 / 35", revive.labelRevive.text);
		for (int death = 1; death <= 3; death++)
		{
			// The first death has already happened above, and its revive screen is still open.
			if (death > 1)
				Die();
			Assert.True(revive.gameObject.activeSelf);
			revive.buttonRevive.onClick.Invoke();
			EngineLoop.Step(2);
			Assert.True(PlayerController.Player.currentHealth > 0);
		}
		Assert.Equal(5, PersistantData.Data.gems);
		// A fourth death goes straight to the Death screen with no revive offer.
		Die();
		Assert.False(revive.gameObject.activeSelf);
		Assert.True(HUDController.HUD.objectiveScreen.gameObject.activeSelf);
	}
}
