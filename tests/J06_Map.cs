using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class J06_Map : GameTest
{
	static CampaignController Map()
	{
		return Object.FindObjectOfType<CampaignController>();
	}

	static LocationButtonView Location(string id)
	{
		return Map().locationButtons.First(b => b.locationId == id);
	}

	/// <summary>Clicks the location and waits for its list (one button per layoutDelay).</summary>
	static LevelButtonView[] Open(string id)
	{
		Location(id).GetComponent<Button>().onClick.Invoke();
		EngineLoop.Step(20);
		return Map().levelsScroll.content.GetComponentsInChildren<LevelButtonView>();
	}

	[Fact]
	public void J06_LocationListsItsLevelsForTheModeLockedOrOpenWithStars()
	{
		Boot();
		StepUntil(() => Map().locationButtons.All(b => b.gameObject.activeSelf));
		// A new profile: the swamp waits for lvl_train1_2, the train's second level for its first.
		Assert.True(Location("SWAMP").lockIcon.gameObject.activeSelf);
		Assert.False(Location("SWAMP").GetComponent<Button>().interactable);
		var levels = Open("TRAIN1");
		Assert.Equal(new[] { "lvl_train1_1", "lvl_train1_2" }, levels.Select(l => l.descriptor.levelID));
		Assert.Equal(new[] { true, false }, levels.Select(l => l.GetComponent<Button>().interactable));
		Assert.False(levels[1].stars[0].gameObject.activeSelf);

		// Both train levels done, the first with two stars: back on the map the swamp is open.
		var data = PersistantData.Data;
		data.levels["lvl_train1_1"].completed = 1;
		data.levels["lvl_train1_1"].stars = new[] { 1, 0, 1 };
		data.levels["lvl_train1_2"].completed = 1;
		var oldMap = Map();
		Transitioner.load_campaign_screen();
		StepUntil(() => Map() != null && Map() != oldMap);
		EngineLoop.Step(5);
		Assert.False(Location("SWAMP").lockIcon.gameObject.activeSelf);

		levels = Open("TRAIN1");
		Assert.All(levels, l => Assert.True(l.GetComponent<Button>().interactable));
		Assert.Equal("1", levels[0].levelNumberLabel.text);
		var star = UIResourceManager.Resources.ui["star"];
		Assert.Equal(new[] { true, false, true }, levels[0].stars.Select(s => s.sprite == star));
		Assert.Equal("The Train", Object.FindObjectOfType<LocationLabelView>().GetComponent<Text>().text);
		Assert.Equal(UIResourceManager.Resources.locations["TRAIN1"], Object.FindObjectOfType<LocationIconView>().icon.sprite);

		// Another location shows its own levels and label; one without levels says "coming soon".
		Assert.Equal(new[] { "lvl_swamp_1", "lvl_swamp_2" }, Open("SWAMP").Select(l => l.descriptor.levelID));
		Assert.Equal("The Swamp", Object.FindObjectOfType<LocationLabelView>().GetComponent<Text>().text);
		Assert.Equal("SWAMP", data.selectedLocation);
		Assert.Empty(Open("TRAIN2"));
		Assert.Equal("Coming soon!", Map().levelsScroll.content.GetComponentInChildren<Text>().text);

		// Survival lists the location's survival level, without stars.
		data.gameMode = GameMode.SURVIVAL;
		levels = Open("TRAIN1");
		Assert.Equal(new[] { "lvl_train1_survival" }, levels.Select(l => l.descriptor.levelID));
		Assert.All(levels[0].stars, s => Assert.False(s.enabled));

		// Dragging the map puts the list away.
		Assert.True(Map().animator.GetBool("isActive"));
		Map().mapScroll.OnBeginDrag(new PointerEventData(EventSystem.current));
		EngineLoop.Step(1);
		Assert.False(Map().animator.GetBool("isActive"));
		Assert.Equal(0, Map().levelsScroll.content.childCount);
	}

	[Fact]
	public void J06_LocationsPopUpWhileTheSavedLocationOpensAndTheMapIsDragged()
	{
		// The map's pop-up shows the locations one by one; Start reopens the saved location meanwhile,
		// and the player drags the map before the pop-up is done.
		Boot();
		PersistantData.Data.selectedLocation = "TRAIN1";
		ReloadMap();
		Map().mapScroll.OnBeginDrag(new PointerEventData(EventSystem.current));
		EngineLoop.Step(30);
		Assert.All(Map().locationButtons, b => Assert.True(b.gameObject.activeSelf));
	}
}
