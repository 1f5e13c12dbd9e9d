/*
 * Checks the start of the game. The first test boots from the loader and expects the map to be
 * reached through the transit scene, with no transit left running. It also checks that the
 * definitions, locales and profile are loaded with the counts and values the data files hold. The
 * second test adds a bullet file with an XML declaration and a comment, and switches the thread to
 * a culture with a comma decimal separator before booting. It then checks that the bullet gets its
 * type and that decimals in the definitions still parse; the culture and file are undone
 * afterwards.
 */
using UnityEngine;
using Xunit;

public class J01_Start : GameTest
{
	[Fact]
	public void J01_StartReachesTheMapThroughTransit()
	{
		Boot();

		// The loader scene's Loader went through "transit" to the first screen.
		Assert.Equal(new[] { Scenes.Loader, "transit", "campaign_screen" }, ScenesLoaded);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<CampaignController>());
		// TransitInProgress reads the Transitioner's non-public flag by reflection. It must be
		// false once the map is up, since a scene request made while a transit runs is dropped.
		Assert.False(TransitInProgress);

		// Definitions (XML and JSON), locales and the profile are loaded.
		// As many as the files hold, with their values.
		Assert.Equal(5, Definitions.all_weapons.Count);
		Assert.Equal(27, Definitions.all_enemies.Count);
		Assert.Equal(10, Definitions.all_bullets.Count);
		Assert.Equal(10, Definitions.all_effects.Count);
		Assert.Equal(39, Definitions.shop.items.Count);
		Assert.Equal(6, Definitions.allLevels.Count);
		Assert.Equal(30, Definitions.enemy("skeleton_enemy").hit_points);
		Assert.Equal("enemies/skeleton_enemy", Definitions.enemy("skeleton_enemy").prefab_id);
		Assert.Equal(400, Definitions.allLevels["lvl_train1_1"].length);
		Assert.NotNull(Definitions.modifier("kick_stun"));
		Assert.NotNull(Definitions.game);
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
		// ProfilePath with an empty name gives the default profile's file. It has to lie under the
		// temporary folder the base constructor set as persistentDataPath, so a test never writes
		// outside that folder.
		Assert.True(File.Exists(PersistantData.ProfilePath(string.Empty)));
		Assert.StartsWith(PersistentPath, PersistantData.ProfilePath(string.Empty));
	}

	[Fact]
	public void J01_DefinitionsLoadWithAnXmlDeclarationAndUnderACommaLocale()
	{
		// A bullet file opening with an XML declaration and a comment, and a device locale that
		// writes decimals with a comma.
		string file = Path.Combine(AppContext.BaseDirectory, "Resources", "definitions", "j01_declared_bullet.xml");
		// The file goes into the output's Resources/definitions folder before Boot, so the
		// definitions load reads it with the others; the type immediate must give an
		// ImmediateBulletDefinition.
		File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<!-- hitscan -->\n<bullet>\n\t<id>j01_declared</id>\n\t<type>immediate</type>\n</bullet>\n");
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		// A clone of the invariant culture differs only in its separators. A loader parsing with
		// the current culture would read "1.5" as 15 here, because '.' is the group separator.
		var comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		System.Globalization.CultureInfo.CurrentCulture = comma;
		try
		{
			Boot();
			Assert.IsType<ImmediateBulletDefinition>(Definitions.bullet("j01_declared"));
			// 1.5 and 0.6 are the values in the data files, so an exact match shows the decimals
			// were parsed with a point, not with the comma culture.
			Assert.Equal(1.5f, Definitions.modifier("kick_stun").duration);
			Assert.Equal(0.6f, Definitions.weapon("shotgun").default_level.cooldown);
		}
		finally
		{
			// CurrentCulture belongs to the thread, and the file sits in the shared resource
			// folder. Both are undone even when an assert throws, or later tests would boot with
			// the comma culture or the extra bullet.
			System.Globalization.CultureInfo.CurrentCulture = culture;
			File.Delete(file);
		}
	}
}
