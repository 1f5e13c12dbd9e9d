using UnityEngine;
using Xunit;

public class J02_SceneChanges : GameTest
{
	[Fact]
	public void J02_SceneChangeGoesThroughTransitAndDropsARequestMeanwhile()
	{
		EngineLoop.RegisterScene("j02_target", () => new GameObject("Target"));
		Boot();
		// Back from the first scene: there is none before it, so the map stays.
		Transitioner.previous_scene();
		Assert.False(TransitInProgress);
		ScenesLoaded.Clear();
		int callbacks = 0;
		PersistantData.Data.gold = 4321;

		Transitioner.load_scene("j02_target", () => callbacks++);
		Assert.True(TransitInProgress);
		// A second request while the transit runs is dropped.
		Transitioner.load_scene("campaign_screen");
		StepUntil(() => EngineLoop.LoadedScene == "j02_target");
		EngineLoop.Step(3);

		Assert.Equal(new[] { "transit", "j02_target" }, ScenesLoaded);
		Assert.Equal(1, callbacks);
		Assert.False(TransitInProgress);
		Assert.NotNull(GameObject.Find("Target"));
		// The profile was saved on the way.
		Assert.Contains("4321", File.ReadAllText(PersistantData.ProfilePath(string.Empty)));

		// previous_scene goes back to the map, again through transit.
		ScenesLoaded.Clear();
		Transitioner.previous_scene();
		StepUntil(() => EngineLoop.LoadedScene == "campaign_screen");
		Assert.Equal(new[] { "transit", "campaign_screen" }, ScenesLoaded);
	}
}
