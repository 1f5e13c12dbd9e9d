/*
 * Tests that input reaches the game. The first test feeds touches to a TapProcessor and reads the
 * events it produces. Finger builds a one-finger touch at height 100 with a 0.08 s frame time.
 * Frame sets the touches, steps one frame, and returns that frame's event ids. The second test
 * uses the keyboard to fire and walk in a level.
 */
using UnityEngine;
using Xunit;

public class J37_Input : GameTest
{
	static Touch Finger(TouchPhase phase, float x, float dx = 0f)
	{
		return new Touch { fingerId = 0, phase = phase, position = new Vector2(x, 100f), deltaPosition = new Vector2(dx, 0f), deltaTime = 0.08f };
	}

	static InputEventID[] Frame(params Touch[] touches)
	{
		Input.SetTouches(touches);
		EngineLoop.Step();
		return System.Array.ConvertAll(TapProcessor.all_events, e => e.event_id);
	}

	[Fact]
	public void J37_TouchesBecomeTapsAndSwipes()
	{
		Boot();
		// The processor is added by hand and given one frame to start before any touches are sent.
		new GameObject("TapProcessor").AddComponent<TapProcessor>();
		EngineLoop.Step();

		Assert.Equal(new[] { InputEventID.tap_start }, Frame(Finger(TouchPhase.Began, 50f)));
		Assert.Equal(new[] { InputEventID.tap_end }, Frame(Finger(TouchPhase.Ended, 50f)));
		// With no touches, a frame produces no events.
		Assert.Empty(Frame());

		Frame(Finger(TouchPhase.Began, 50f));
		Assert.Equal(new[] { InputEventID.hold }, Frame(Finger(TouchPhase.Moved, 55f, 5f)));
		Assert.Equal(new[] { InputEventID.swipe_pulse, InputEventID.hold }, Frame(Finger(TouchPhase.Moved, 70f, 15f)));
		// The swipe delta is measured from where the touch began, 70 - 50 = 20, not from the last
		// move's dx of 15.
		Assert.Equal(20f, TapProcessor.list_events(InputEventID.swipe_pulse)[0].related_data.swipe_delta.x);
		// Held past the tap time (two moves of 0.08 s): a hold release, not a tap.
		Assert.Equal(new[] { InputEventID.hold_release }, Frame(Finger(TouchPhase.Ended, 70f)));
	}

	[Fact]
	public void J37_KeyboardFireAndArrowsReachThePlayer()
	{
		Boot();
		StartLevelFromMap(Campaign.instance.levels[0].levelID);
		StartPlay();
		PlayerController player = PlayerController.Player;
		Weapon weapon = player.currentWeapon;
		int ammo = weapon.current_ammo_count;

		Input.SetKey(KeyCode.Z, true);
		EngineLoop.Step();
		Input.SetKey(KeyCode.Z, false);
		EngineLoop.Step();

		// A single press and release of Z fires one shot.
		Assert.Equal(ammo - 1, weapon.current_ammo_count);
		// The shot is counted for this weapon's id in the current run's usage data.
		Assert.Equal(1, PersistantData.Data.current.weaponUsed[weapon.definition.id]);

		// A held arrow walks the player.
		float x = player.transform.position.x;
		Input.SetKey(KeyCode.RightArrow, true);
		EngineLoop.Step(10);
		// The arrow key is held for all ten frames.
		Assert.True(player.transform.position.x > x);
	}
}
