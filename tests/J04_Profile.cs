/*
 * Checks how the player profile is stored. The first test changes many profile fields after boot
 * and saves. It checks the file is under the test's persistent path and that the gold and gem
 * changes were raised as currency events. It then reloads the file and compares the new profile
 * object field by field. The second test puts unparsable JSON in profile.json before boot and
 * expects a fresh profile with start values. The third writes an older line-based key/value file
 * and reads audio volumes from it through Persistence, including malformed lines and a profile
 * with no file.
 */
using UnityEngine;
using Xunit;

public class J04_Profile : GameTest
{
	[Fact]
	public void J04_ProfileSavesAndReloadsUnderPersistentDataPath()
	{
		Boot();
		var changes = new List<KeyValuePair<CurrencyType, int>>();
		// The handler is added after Boot, so only the changes made below are recorded. The event
		// carries the amount of the change, not the new total, as the asserts on 150 and 7 show.
		GlobalEventManager.Events.currencyChanged += (type, change) => changes.Add(new KeyValuePair<CurrencyType, int>(type, change));

		PersistantData data = PersistantData.Data;
		// A weapon not yet unlocked is chosen, so unlocking it is a real change that the reload
		// must keep.
		string weapon = data.allWeapons.Find(w => !w.unlocked).id;
		string power = data.allPowers[0].id;
		string level = data.allLevels[0].id;
		string mission = data.allMissions[0].id;
		data.gold += 150;
		data.gems += 7;
		data.weapons[weapon].unlocked = true;
		data.weapons[weapon].level = 2;
		data.weapons[weapon].ammo = 40;
		data.powers[power].unlocked = true;
		data.powers[power].level = 1;
		data.costumes["Nurse"].level = 0;
		data.costumes["Nurse"].scraps = 5;
		data.selectedCostume = "Nurse";
		data.levels[level].completed = 2;
		// Only the middle star is set; the reloaded array must keep all three entries, with the
		// others at 0.
		data.levels[level].stars[1] = 1;
		data.missions[mission].count = 3;
		data.missions[mission].readyToCollect = true;
		data.tutorialSteps = TutorialStep.FirstRun | TutorialStep.Switch;
		data.tutorial.useKick = true;
		data.shop["remove_ads"] = 1;
		data.ads = 256;
		// Gold is read after the += so the comparison uses the stored value, whatever amount the
		// profile started with.
		int gold = data.gold;
		data.Save();

		string path = PersistantData.ProfilePath(string.Empty);
		Assert.StartsWith(PersistentPath, path);
		Assert.True(File.Exists(path));
		Assert.Contains(new KeyValuePair<CurrencyType, int>(CurrencyType.Soft, 150), changes);
		Assert.Contains(new KeyValuePair<CurrencyType, int>(CurrencyType.Hard, 7), changes);

		// Loading the file just saved replaces PersistantData.Data, as NotSame checks, so every
		// equal value below comes from disk and not from the object changed above.
		PersistantData.LoadProfile(string.Empty);
		PersistantData loaded = PersistantData.Data;

		Assert.NotSame(data, loaded);
		Assert.Equal(gold, loaded.gold);
		Assert.Equal(data.gems, loaded.gems);
		Assert.True(loaded.weapons[weapon].unlocked);
		Assert.Equal(2, loaded.weapons[weapon].level);
		Assert.Equal(40, loaded.weapons[weapon].ammo);
		Assert.True(loaded.powers[power].unlocked);
		Assert.Equal(1, loaded.powers[power].level);
		Assert.Equal(0, loaded.costumes["Nurse"].level);
		Assert.Equal(5, loaded.costumes["Nurse"].scraps);
		Assert.Equal("Nurse", loaded.selectedCostume);
		Assert.Equal(2, loaded.levels[level].completed);
		Assert.Equal(new[] { 0, 1, 0 }, loaded.levels[level].stars);
		Assert.Equal(3, loaded.missions[mission].count);
		Assert.True(loaded.missions[mission].readyToCollect);
		Assert.Equal(TutorialStep.FirstRun | TutorialStep.Switch, loaded.tutorialSteps);
		Assert.True(loaded.tutorial.useKick);
		Assert.Equal(1, loaded.shop["remove_ads"]);
		// An id the shop never recorded reads as 0 rather than failing.
		Assert.Equal(0, loaded.shop["never_bought"]);
		Assert.Equal(256, loaded.ads);
		Assert.Equal(PersistantData.SLOT_COUNT, loaded.selectedWeapons.Count);
	}

	[Fact]
	public void J04_UnreadableProfileStartsFreshWithTheStartValues()
	{
		Directory.CreateDirectory(PersistentPath);
		// profile.json under persistentDataPath is the file the profile is read from, so writing
		// broken JSON there before Boot makes the first load fail to parse.
		File.WriteAllText(Path.Combine(PersistentPath, "profile.json"), "{ not json");

		Boot();

		PersistantData data = PersistantData.Data;
		Assert.Equal(0, data.gold);
		Assert.Equal(Definitions.game.defaultCostumeName, data.selectedCostume);
		Assert.Equal(0, data.costumes[Definitions.game.defaultCostumeName].level);
		// A level of -1 marks a costume not owned; only the default costume starts owned, at level
		// 0.
		Assert.Equal(-1, data.costumes["Nurse"].level);
		// Weapons whose first level is free are owned and equipped.
		Assert.Contains(data.allWeapons.Find(w => w.unlocked).id, data.selectedWeapons);
		Assert.NotEmpty(data.allLevels);
		Assert.NotEmpty(data.allMissions);
	}

	[Fact]
	public void J04_OldKeyValueProfileIsRead()
	{
		Directory.CreateDirectory(PersistentPath);
		// The lines are one valid entry, an empty line, a line with no '=', and a value that is no
		// number. The loader must pass over the bad ones and still read the first.
		File.WriteAllLines(Path.Combine(PersistentPath, "DEFAULT.txt"), new[]
		{
			"AUDIO:sfx_volume=250",
			"",
			"no separator here",
			"AUDIO:music_volume = x",
		});

		Persistence.select_profile(null);
		Audio.update_sound_volume();
		Audio.update_music_volume();

		Assert.True(Persistence.varsLoaded);
		AudioSource[] sources = GameObject.Find("Audio").GetComponents<AudioSource>();
		// A stored 250 gives a volume of 0.25, so the stored value is divided by 1000 on the way
		// to the AudioSource.
		Assert.Equal(0.25f, sources[0].volume);
		// A value that is no number reads as 0: the music source (the last) is silent.
		Assert.Equal(0f, sources.Last().volume);

		// A profile never saved is an empty store.
		Persistence.select_profile("NEW");
		// NEW has no file in the folder, yet the store still counts as loaded: it is empty, and
		// the missing sound value leaves the volume at 0.
		Audio.update_sound_volume();
		Assert.True(Persistence.varsLoaded);
		Assert.Equal(0f, sources[0].volume);
	}
}
