using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class J11_DailyReward : GameTest
{
	static int Today
	{
		get { return (int)(DateTime.Today.Ticks / TimeSpan.TicksPerDay); }
	}

	static DailyRewardView DailyView()
	{
		return Object.FindObjectOfType<CampaignController>().dailyRewardView;
	}

	/// <summary>Gold, gems, Jane's scraps and the ammo of every weapon, in one sum per kind.</summary>
	static int[] Wealth()
	{
		var data = PersistantData.Data;
		return new[] { data.gold, data.gems, data.costumes["Jane"].scraps, data.weapons.Values.Sum(w => w.ammo) };
	}

	/// <summary>Spins the roulette to its end and claims: Idle, Spin, Shoot ... then collect.</summary>
	static void SpinAndClaim(DailyRewardView daily)
	{
		while (daily.spinCount > 0)
		{
			daily.buttonClaim.onClick.Invoke();
			Assert.Equal(DailyRewardView.State.Spinning, daily.state);
			EngineLoop.Step(3);
			daily.buttonClaim.onClick.Invoke();
			Assert.Equal(DailyRewardView.State.Done, daily.state);
			EngineLoop.Step(3);
		}
		daily.buttonClaim.onClick.Invoke();
		var rewardView = Dialogs.rewardView;
		Assert.Equal(RewardView.State.Claim, rewardView.state);
		rewardView.buttonClose.onClick.Invoke();
	}

	[Fact]
	public void J11_DailyRouletteSpinsOncePerStreakDayAndItsRewardsAreClaimed()
	{
		// The first map load shows the first-run hint, not the roulette; the next one offers a spin.
		Boot();
		Assert.False(DailyView().gameObject.activeSelf);
		ReloadMap();
		var daily = DailyView();
		Assert.True(daily.gameObject.activeSelf);
		Assert.Equal(1, daily.spinCount);
		LevelReward reward = daily.GetReward().Single();
		int[] before = Wealth();

		SpinAndClaim(daily);
		Assert.False(daily.gameObject.activeSelf);
		int[] after = Wealth();
		Assert.Equal(reward.amount, Enumerable.Range(0, 4).Sum(i => after[i] - before[i]));
		Assert.Equal(Today, PersistantData.Data.dailyRewardDay);
		Assert.Contains("\"dailyRewardDay\":" + Today, File.ReadAllText(PersistantData.ProfilePath(string.Empty)));

		// Claimed today: the next map load offers no spin.
		ReloadMap();
		Assert.False(DailyView().gameObject.activeSelf);

		// Claimed yesterday after a two-day streak: three spins, three rewards.
		PersistantData.Data.dailyRewardDay = Today - 1;
		PersistantData.Data.dailyRewardStreak = 2;
		ReloadMap();
		daily = DailyView();
		Assert.Equal(3, daily.spinCount);
		LevelReward[] rewards = daily.GetReward();
		Assert.Equal(3, rewards.Length);
		before = Wealth();
		SpinAndClaim(daily);
		after = Wealth();
		Assert.Equal(rewards.Sum(r => r.amount), Enumerable.Range(0, 4).Sum(i => after[i] - before[i]));
		Assert.Equal(3, PersistantData.Data.dailyRewardStreak);
	}

	[Fact]
	public void J11_ANewDaysRequestOffersOnlyItsOwnRewards()
	{
		Boot();
		ReloadMap();
		var daily = DailyView();
		SpinAndClaim(daily);

		// A new day's request on the same map offers that day's spins and rewards only.
		PersistantData.Data.dailyRewardDay = Today - 1;
		GlobalEventManager.Events.requestDailyRewardView(0);
		Assert.True(daily.gameObject.activeSelf);
		Assert.Equal(daily.spinCount, daily.GetReward().Length);
	}
}
