/*
 * Tests that music switches from the map track to the level track and that the HUD's Pause and
 * Resume buttons stop and restart the audio. Press finds a button by name and sends it a
 * pointer-down event. The audio object holds four sources in order, three for sound effects and
 * then one for music.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class J36_Audio : GameTest
{
	static void Press(string button)
	{
		GameObject.Find(button).GetComponent<EventTrigger>().OnPointerDown(new PointerEventData(EventSystem.current));
	}

	/// <summary>The audio object's sources: the three sound effect sources, then the music.</summary>
	static AudioSource[] Sources()
	{
		return GameObject.Find("Audio").GetComponents<AudioSource>();
	}

	static AudioSource Music()
	{
		// Index 3 is the fourth source, which plays the music.
		return Sources()[3];
	}

	[Fact]
	public void J36_MapAndLevelMusicPausedAndResumedByTheHUD()
	{
		Boot();
		Assert.Equal("2", Music().clip.name);
		Assert.True(Music().isPlaying);
		// No volume saved: the game definitions' defaults (per mille).
		Assert.Equal(Definitions.game.defalutMusicVolume / 1000f, Music().volume);
		Assert.Equal(Definitions.game.defaultSoundVolume / 1000f, Sources()[0].volume);

		StartLevelFromMap(Campaign.instance.levels[0].levelID);
		StartPlay();
		Assert.Equal(Level.current.levelDescriptor.musicID.ToString(), Music().clip.name);
		Assert.True(Music().isPlaying);

		Assert.False(Level.current.paused);
		Press("Button:Pause");
		Assert.True(Level.current.paused);
		// Pausing stops every source, including the sound-effect sources.
		Assert.DoesNotContain(Sources(), source => source.isPlaying);
		EngineLoop.Step(2);

		Press("Button:Resume");
		Assert.False(Level.current.paused);
		// Resume restarts the music.
		Assert.True(Music().isPlaying);
	}
}
