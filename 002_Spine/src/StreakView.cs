/*
 * Shows one streak counter in the UI. The first streak change while nothing is tracked adopts that
 * counter, shows the wrapper and plays Show. Later events for the same counter refresh the bar
 * fill and the count text, and its end event plays Hide and clears the tracked counter. Global
 * event handlers are attached only when the base Subscribe succeeds, and detached only when the
 * base Unsubscribe does.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SolmeLin;

public class StreakView : StateableActor {


	[Header("Group")] public RectTransform wrapper;
	[Header("Images")] public Image frame;
	[Header("Bar")] public Image streakBar;
	[Header("Texts")] public Text count;

	private StreakManager.Counter _currentCounter;

	public Animator animator;

	public override bool Subscribe ()
	{
		if(base.Subscribe())
		{
			GlobalEventManager.Events.streakCooldown += OnStreakCooldown;
			GlobalEventManager.Events.streakEnded 	 += OnStreakEnd;
			GlobalEventManager.Events.streakChanged  += OnStreakChanged;
			GlobalEventManager.Events.dockOnNotify   += OnNotify;
			GlobalEventManager.Events.streakMilestoneEntered  += OnMilestoneEntered;

			return true;
		}

		return false;
	}

	public override bool Unsubscribe ()
	{
		if (base.Unsubscribe())
		{
			GlobalEventManager.Events.streakCooldown -= OnStreakCooldown;
			GlobalEventManager.Events.streakEnded 	 -= OnStreakEnd;
			GlobalEventManager.Events.streakChanged  -= OnStreakChanged;
			GlobalEventManager.Events.dockOnNotify   -= OnNotify;
			GlobalEventManager.Events.streakMilestoneEntered  -= OnMilestoneEntered;

			return true;
		}

		return false;
	}


	private void OnNotify ()
	{
	}

	private void AssignData (StreakManager.Counter counter)
	{
		_currentCounter = counter;

		wrapper.gameObject.SetActive(true);

		animator.SetTrigger("Show");

		UpdateBar();
	}

	private void OnStreakCooldown (StreakManager.Counter counter)
	{
		if (counter == _currentCounter)
		{
		   UpdateBar();	
		}
	}

	/// <summary>
	/// Counters are matched with ==, so changes from other counters are ignored while one is
	/// tracked; after an end, the next change adopts whichever counter fires.
	/// </summary>
	private void OnStreakChanged (StreakManager.Counter counter)
	{		
		if (_currentCounter == null)
		{
			AssignData(counter);
			return;
		}

		if (counter == _currentCounter)
		{
			animator.SetTrigger("AddKill");
			UpdateBar();
			return;
		}

	}

	private void OnStreakEnd (StreakManager.Counter counter)
	{
		if (counter == _currentCounter)
		{
			animator.SetTrigger("Hide");
			_currentCounter = null;
		}
	}

	/// <summary>
	/// Runs for any milestone, whether or not a counter is tracked.
	/// </summary>
	private void OnMilestoneEntered (StreakMilestone milestone)
	{
		animator.Play("MilestoneEntered");
	}

	/// <summary>
	/// Needs a tracked counter; integrity goes straight to fillAmount, which Unity clamps to 0..1.
	/// </summary>
	public void UpdateBar()
	{
		streakBar.fillAmount = _currentCounter.integrity;
		count.text = _currentCounter.currentStreak.ToString();
	}

	public override void ConstructAvailableStates ()
	{
	}

	public override void InitializeStateStack ()
	{
		_stateStack = new List<IState>();
	}
}
