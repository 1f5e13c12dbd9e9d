using UnityEngine;
using Xunit;

public class J01_Start : GameTest
{
	[Fact]
	public void J01_StartReachesTheMapThroughTransit()
	{
		Boot();

		// The first scene's Loader went through "transit" to the first screen.
		Assert.Equal(new[] { Scenes.First, "transit", "campaign_screen" }, ScenesLoaded);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<CampaignController>());
		Assert.False(TransitInProgress);

		// Definitions (XML and JSON), locales and the profile are loaded.
		Assert.NotEmpty(Definitions.all_weapons);
		Assert.NotEmpty(Definitions.all_enemies);
		Assert.NotEmpty(Definitions.all_bullets);
		Assert.NotEmpty(Definitions.all_effects);
		Assert.NotNull(Definitions.modifier("kick_stun"));
		Assert.NotNull(Definitions.game);
		Assert.NotEmpty(Definitions.shop.items);
		Assert.NotEmpty(Definitions.powers.definitions);
		Assert.NotEmpty(Definitions.costumes.costumes);
		Assert.NotNull(Definitions.missions);
		Assert.NotNull(Definitions.dailyRewards);
		Assert.NotNull(Definitions.watchVideoRewards);
		Assert.NotEmpty(Definitions.allLevels);
		Assert.NotEmpty(Campaign.instance.locationDictionary);
		Assert.NotEmpty(StreakData.instance.counters);
		Assert.Equal("You won #X gold!", Locales.get("YOU_WON_GOLD"));
		Assert.NotNull(PersistantData.Data);
		Assert.True(File.Exists(PersistantData.ProfilePath(string.Empty)));
		Assert.StartsWith(PersistentPath, PersistantData.ProfilePath(string.Empty));
	}
}
