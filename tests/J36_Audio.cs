using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class J36_Audio : GameTest
{
	static void Press(string button)
	{
		GameObject.Find(button).GetComponent<EventTrigger>().OnPointerDown(new PointerEventData(EventSystem.current));
	}

	[Fact]
	public void J36_MapAndLevelMusicPausedAndResumedByTheHUD()
	{
		Boot();
		Assert.Equal(2, Audio.MusicTrack);
		Assert.True(Audio.MusicPlaying);
		// No volume saved: the game definitions' defaults (per mille).
		Assert.Equal(Definitions.game.defalutMusicVolume / 1000f, Audio.MusicVolume);
		Assert.Equal(Definitions.game.defaultSoundVolume / 1000f, Audio.SoundVolume);

		StartLevelFromMap(Campaign.instance.levels[0].levelID);
		StartPlay();
		Assert.Equal(Level.current.levelDescriptor.musicID, Audio.MusicTrack);
		Assert.True(Audio.MusicPlaying);

		Assert.False(Level.current.paused);
		Press("Button:Pause");
		Assert.True(Level.current.paused);
		Assert.True(Audio.MusicPaused);
		Assert.True(Audio.AmbientsPaused);
		EngineLoop.Step(2);

		Press("Button:Resume");
		Assert.False(Level.current.paused);
		Assert.False(Audio.MusicPaused);
		Assert.False(Audio.AmbientsPaused);
	}
}
