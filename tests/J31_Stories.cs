using System.Linq;
using UnityEngine;
using Xunit;

public class J31_Stories : GameTest
{
	int _closed;

	/// <summary>From the map, the level as the loadout starts it, up to its first frames.</summary>
	void PlayLevel(string id)
	{
		GlobalEventManager.Events.storyClosed += () => _closed++;
		StartLevelFromMap(id, holdBackSpawns: true);
	}

	static string ShownSlide(StoryReader reader)
	{
		return reader.GetComponentsInChildren<Slide>().Single().name;
	}

	[Fact]
	public void J31_TheStartStoryPlaysItsSlidesThenTheObjectivesOpen()
	{
		Boot();
		PlayLevel("lvl_train1_1");
		var hud = HUDController.HUD;
		var reader = hud.storyReader;

		// The level waits, paused, on the first slide of its start story.
		Assert.True(reader.gameObject.activeSelf);
		Assert.Equal("story_train1_start", reader.GetComponentInChildren<Story>().name);
		Assert.Equal("Slide1", ShownSlide(reader));
		Assert.Equal(0f, Time.timeScale);
		Assert.False(hud.objectiveScreen.gameObject.activeSelf);

		reader.buttonNext.onClick.Invoke();
		Assert.Equal("Slide2", ShownSlide(reader));
		reader.buttonNext.onClick.Invoke();
		Assert.Equal("Slide3", ShownSlide(reader));
		reader.buttonNext.onClick.Invoke();

		// Closed after the last slide: reported once, the game runs, the Start objectives show.
		Assert.Equal(1, _closed);
		Assert.False(reader.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(hud.objectiveScreen.gameObject.activeSelf);
		Assert.Equal("Complete the level", hud.objectiveScreen.objective1.text);
	}

	[Fact]
	public void J31_AMissingStoryClosesAtOnceAndALevelWithoutOneOpensTheObjectives()
	{
		Boot();
		PlayLevel("lvl_train1_1_hard");
		var hud = HUDController.HUD;
		Assert.False(hud.storyReader.gameObject.activeSelf);
		Assert.True(hud.objectiveScreen.gameObject.activeSelf);
		Assert.Equal(0, _closed);

		hud.objectiveScreen.maskTrigger.OnPointerDown(null);
		hud.storyReader.PlayStory("story_none");
		Assert.Equal(1, _closed);
		Assert.True(hud.objectiveScreen.gameObject.activeSelf);
		Assert.False(hud.storyReader.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}
}
