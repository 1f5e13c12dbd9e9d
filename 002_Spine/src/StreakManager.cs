/*
 * Tracks kill streaks. Initialize builds one Counter per StreakData definition and publishes the
 * singleton. AddKill raises every counter's streak and refills its integrity, and Tick drains
 * integrity. When integrity reaches zero, the counter cashes in its milestone's rewards, records
 * the best streak and resets. Streak changes are broadcast through GlobalEventManager events.
 */
using UnityEngine;
using SolmeLin;

public class StreakManager : MonoBehaviour, IInitializable
{
	private static StreakManager _instance;
	internal Counter[] counters;
	
	public static StreakManager Manager
	{
		get
		{
			return _instance;
		}
	}
	
	/// <summary>
	/// Only the first call builds counters and returns true. Until then counters is null, so Tick,
	/// AddKill and TryCashinAll need this called first.
	/// </summary>
	public bool Initialize()
	{
		if (!isInitialized)
		{
			counters = new Counter[StreakData.instance.counters.Count];
		
			for(int i = 0; i< StreakData.instance.counters.Count ; i++)
				counters[i] = new Counter(StreakData.instance.counters[i], this);
			_instance = this;
			isInitialized = true;
			return true;
		}
		return false;
	}
	public bool isInitialized { get; protected set; }
	
	public void Tick(float time)
	{
		foreach(var c in counters)
			c.Tick(time);
	}
	
	public void AddKill()
	{
		foreach(var c in counters)
			c.AddKill();
	}
	
	public void end()
	{
		Debug.LogError("StreakManager.end() has been called from somewhere!");
		counters = null;
		if (_instance == this) _instance = null;
	}
	
	public void TryCashinAll()
	{
		foreach(var c in counters)
			c.TryCashinStreak();
	}
	
	public delegate void MilestoneDelegate(StreakMilestone ms);
	
	void CashinMilestone(StreakMilestone ms)
	{
		// Each reward gets its own notification and cash-in, so a milestone with no rewards shows
		// nothing.
		foreach(var r in ms.rewards)
		{
			GlobalEventManager.Events.requestNotification.Invoke(
				ms.title+"\n"+ms.cashin_message, 
				UIResourceManager.Resources.ui["coin_shadow"],-1);
			Level.current.cashin_reward(r);
		}
	}
	
	public class Counter
	{
		public Counter(StreakCounterDefinition definition, StreakManager manager)
		{
			this.definition = definition;
			this.manager = manager;
		}
		
		readonly StreakCounterDefinition definition;
		readonly StreakManager manager;
		public StreakMilestone currentMilestone { get; protected set; }
		public int currentStreak { get; private set; }
		
		public float integrity {get; private set; } // 1.0f - 0.0f
		
		internal void Tick(float time)
		{
			if (integrity>0)
			{
				// With decay_time 4 and ticks of 1, integrity goes 1, 0.75, 0.5, 0.25, 0, ending
				// the streak on the fourth tick. streakCooldown fires on every tick while
				// integrity is above zero.
				integrity -= time/definition.decay_time;
		
				GlobalEventManager.Events.streakCooldown.Invoke(this);
				if (integrity <= 0)
				{
					
					GlobalEventManager.Events.streakEnded.Invoke(this);
					TryCashinStreak();
				}
			}
		}
		
		internal void AddKill()
		{
			currentStreak++;
			// The first kill starts a streak silently, and streakChanged fires from the second
			// kill on.
			if (currentStreak>1)
				GlobalEventManager.Events.streakChanged.Invoke(this);
			integrity = 1.0f;
			PeekNewStreak(); // inform about new streak
		}
		
		void PeekNewStreak()
		{
			var peek = definition.get_milestone(currentStreak);
			// Only an exact threshold match switches milestone, so between thresholds
			// currentMilestone keeps the last one reached.
			if (peek!=null && peek.killed == currentStreak)
			{
				currentMilestone = peek;
				GlobalEventManager.Events.streakMilestoneEntered.Invoke(peek);
			}
		}
		
		public void TryCashinStreak()
		{
			if(currentMilestone!=null)
				manager.CashinMilestone(currentMilestone);
			
			if (currentStreak > PersistantData.Data.highestStreak)
				PersistantData.Data.highestStreak = currentStreak;
			
			currentStreak = 0;
			integrity = 0;
			currentMilestone = null;
		}
	}
}
