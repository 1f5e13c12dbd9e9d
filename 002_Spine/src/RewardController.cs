using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pays out rewards. It handles the claim RewardView raises (requestRewaredClaim): every reward,
/// times its multiplier, goes into the profile, the profile is saved and rewardClaimed is raised.
/// It also keeps the daily reward streak and turns a level's rewards into the end-of-level offer.
/// One instance lives across scenes; PersistantData.LoadProfile starts it.
/// </summary>
public class RewardController : MonoBehaviour
{
	/// <summary>
	/// One spin per streak day, up to this many days.
	/// </summary>
	public const int MAX_STREAK_DAYS = 7;

	/// <summary>
	/// The rewards of a finished level, offered on the end screen.
	/// </summary>
	public class LevelRewardOffer : IRewardable
	{
		public LevelReward[] rewards;

		public LevelReward[] GetReward()
		{
			return rewards;
		}
	}

	private static RewardController _rewards;

	private GlobalEventManager _subscribedTo;
	private LevelRewardOffer _levelOffer;

	public static RewardController Rewards
	{
		get
		{
			if (_rewards == null)
			{
				var go = new GameObject("RewardController");
				_rewards = go.AddComponent<RewardController>();
				DontDestroyOnLoad(go);
			}
			return _rewards;
		}
	}

	private void Awake()
	{
		if (_rewards == null)
		{
			_rewards = this;
		}
		else if (_rewards != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		Subscribe();
	}

	private void Start()
	{
		Subscribe();
	}

	/// <summary>
	/// Hooks the claim request on the current event hub; safe to call again.
	/// </summary>
	public void Subscribe()
	{
		var events = GlobalEventManager.Events;
		if (events == null || ReferenceEquals(events, _subscribedTo))
			return;
		Unsubscribe();
		events.requestRewaredClaim += OnRewardClaimRequest;
		_subscribedTo = events;
	}

	public void Unsubscribe()
	{
		if (!ReferenceEquals(_subscribedTo, null))
			_subscribedTo.requestRewaredClaim -= OnRewardClaimRequest;
		_subscribedTo = null;
	}

	private void OnDestroy()
	{
		Unsubscribe();
		if (_rewards == this)
			_rewards = null;
	}

	#region Daily reward

	private static int Today()
	{
		return (int)(DateTime.Today.Ticks / TimeSpan.TicksPerDay);
	}

	/// <summary>
	/// Spins available today: none on the first map load (its first-run hint shows instead) or when
	/// today's reward was claimed, the streak plus one (at most MAX_STREAK_DAYS) when the last claim
	/// was yesterday, otherwise one.
	/// </summary>
	public static int ResolveSpinCount()
	{
		var data = PersistantData.Data;
		int today = Today();
		if (data.playSessionCount == 0 || data.dailyRewardDay == today)
			return 0;
		if (data.dailyRewardDay == today - 1)
			return Math.Min(data.dailyRewardStreak + 1, MAX_STREAK_DAYS);
		return 1;
	}

	/// <summary>
	/// Records today's claim and the streak; saves.
	/// </summary>
	public static void OnDailyRewardClaimed()
	{
		int spins = ResolveSpinCount();
		if (spins == 0)
			return;
		var data = PersistantData.Data;
		data.dailyRewardStreak = spins;
		data.dailyRewardDay = Today();
		data.Save();
	}

	/// <summary>
	/// A copy of one reward picked at random; ammo for a locked weapon is never picked.
	/// </summary>
	public LevelReward SelectReward(List<LevelReward> rewards)
	{
		if (rewards == null)
			return null;
		var candidates = rewards.FindAll(x => x != null && (x.rewardType != LevelReward.Type.AMMO || IsWeaponUnlocked(x.rewardItemId)));
		if (candidates.Count == 0)
			return null;
		LevelReward reward = candidates[UnityEngine.Random.Range(0, candidates.Count)].Clone();
		reward.multiplier = 1;
		return reward;
	}

	private static bool IsWeaponUnlocked(string id)
	{
		PersistantData.WeaponData weapon;
		return id != null && PersistantData.Data.weapons.TryGetValue(id, out weapon) && weapon.unlocked;
	}

	#endregion

	#region Level reward

	/// <summary>
	/// Offers the level's rewards, each amount times the tier (stars + 1), with doubling allowed;
	/// claiming them completes the level. A level without rewards completes at once.
	/// </summary>
	public void GenerateLevelReward(List<LevelReward> rewards, int tier)
	{
		var list = new List<LevelReward>();
		if (rewards != null)
		{
			foreach (var reward in rewards)
			{
				if (reward == null)
					continue;
				var copy = reward.Clone();
				copy.amount = reward.amount * Math.Max(1, tier);
				copy.multiplier = 1;
				list.Add(copy);
			}
		}

		if (list.Count == 0)
		{
			_levelOffer = null;
			CompleteLevel();
			return;
		}

		_levelOffer = new LevelRewardOffer() { rewards = list.ToArray() };
		GlobalEventManager.Events.requestRewardOffer(_levelOffer, RewardOfferType.AllowDouble);
	}

	private static void CompleteLevel()
	{
		if (LevelLogic.instance != null)
			LevelLogic.instance.level_complete();
	}

	#endregion

	#region Claim

	private void OnRewardClaimRequest(IRewardable rewardable)
	{
		if (rewardable == null)
			return;

		Claim(rewardable.GetReward());
		PersistantData.Data.Save();
		GlobalEventManager.Events.rewardClaimed(rewardable);

		if (rewardable == _levelOffer)
		{
			_levelOffer = null;
			CompleteLevel();
		}
	}

	/// <summary>
	/// Adds each reward, times its multiplier, to the profile, then sets the multiplier back to 1
	/// so a shared definition is not left doubled.
	/// </summary>
	public static void Claim(LevelReward[] rewards)
	{
		if (rewards == null)
			return;

		var data = PersistantData.Data;
		foreach (var reward in rewards)
		{
			if (reward == null)
				continue;

			int total = reward.amount * Math.Max(1, reward.multiplier);
			switch (reward.rewardType)
			{
				case LevelReward.Type.GOLD:
					data.gold += total;
					break;
				case LevelReward.Type.GEMS:
					data.gems += total;
					break;
				case LevelReward.Type.COSTUME_SCRAPS:
					PersistantData.CostumeData costume;
					if (reward.rewardItemId != null && data.costumes.TryGetValue(reward.rewardItemId, out costume))
					{
						costume.scraps += total;
						GlobalEventManager.Events.costumeScrapsGained(costume, total);
					}
					break;
				case LevelReward.Type.AMMO:
					PersistantData.WeaponData weapon;
					if (reward.rewardItemId != null && data.weapons.TryGetValue(reward.rewardItemId, out weapon))
						weapon.ammo += total;
					break;
			}
			reward.multiplier = 1;
		}
	}

	#endregion
}
