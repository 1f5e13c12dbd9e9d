using UnityEngine;
using Xunit;

public class J33_ScreenEffects : GameTest
{
	[Fact]
	public void J33_ScreenShakesBloodiesAndFadesToBlack()
	{
		LoadLevel("lvl_train1_1_hard", MarkTutorialsSeen, holdBackSpawns: true);
		StartPlay();
		PlayerController player = PlayerController.Player;
		GameObject camera = GameObject.Find("Main Camera");
		CustomOverlay overlay = camera.GetComponent<CustomOverlay>();
		EngineLoop.Step(60);
		Assert.Equal(0f, overlay.intensity);

		// A shotgun blast shakes the camera for a while, around where it rests.
		float y = camera.transform.position.y;
		float rest = y;
		PlayerController.SpawnBullet("pellets", Definitions.bullet("shotgun_pellets"), player.muzzle, player, 1 << 21, 10);
		EngineLoop.Step(3);
		Assert.NotEqual(y, camera.transform.position.y);
		EngineLoop.Step(10);
		y = camera.transform.position.y;
		EngineLoop.Step(3);
		Assert.Equal(y, camera.transform.position.y);
		Assert.Equal(rest, y, 4);

		// A hit bloodies the overlay up to its opacity, which then fades.
		player.ReceiveDamage(new GenericDamage(player.transform.position, 2), 1f);
		EngineLoop.Step(1);
		Assert.InRange(overlay.intensity, 0.45f, 0.5f);
		EngineLoop.Step(30);
		Assert.InRange(overlay.intensity, 0.1f, 0.3f);
		EngineLoop.Step(60);
		Assert.Equal(0f, overlay.intensity);

		// Death fades the screen to black; a revive brings it back.
		player.ReceiveDamage(new GenericDamage(player.transform.position, 1000), 1f);
		EngineLoop.Step(10);
		Assert.Equal(1f, overlay.fade_to_black);
		GlobalEventManager.Events.requestPlayerRevive();
		EngineLoop.Step(10);
		Assert.Equal(0f, overlay.fade_to_black);
	}
}
