using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Object = UnityEngine.Object;

public class J12_RewardPanel : GameTest
{
	public override void Dispose()
	{
		Advertisement.result = ShowResult.Finished;
		base.Dispose();
	}

	/// <summary>A level's end offers its gold reward, doubling allowed, on the reward panel.</summary>
	static RewardView OfferGold(int amount)
	{
		var reward = new LevelReward { rewardType = LevelReward.Type.GOLD, amount = amount };
		RewardController.Rewards.GenerateLevelReward(new List<LevelReward> { reward }, 1);
		return Dialogs.rewardView;
	}

	static string CardAmount(RewardView view)
	{
		EngineLoop.Step();
		return view.grid.GetComponentsInChildren<RewardCard>().Single().amount.text;
	}

	[Fact]
	public void J12_RewardIsClaimedDoubledByVideoOrByTheGemGamble()
	{
		Boot();
		int claimed = 0;
		GlobalEventManager.Events.rewardClaimed += r => claimed++;
		int gold = PersistantData.Data.gold;

		// Doubled by a rewarded video: the panel asks AdsProvider for it.
		RewardView view = OfferGold(50);
		Assert.Equal(RewardView.State.Claim, view.state);
		Assert.True(view.buttonVideo.gameObject.activeSelf);
		Assert.Equal("50", CardAmount(view));
		view.buttonVideo.onClick.Invoke();
		Assert.Contains(LoggedMessages, l => l.StartsWith("Unity Ads: ad 'rewardedVideo' shown"));
		Assert.Equal("100", CardAmount(view));
		Assert.False(view.buttonVideo.gameObject.activeSelf);
		view.buttonClose.onClick.Invoke();
		Assert.Equal(gold + 100, PersistantData.Data.gold);
		Assert.Equal(1, claimed);
		Assert.False(view.gameObject.activeSelf);

		// Doubled by the gem gamble (a winning roll): one gem spent.
		PersistantData.Data.gems = 3;
		view = OfferGold(50);
		view.buttonAlchemy.onClick.Invoke();
		Assert.Equal(DialogView.Type.Cancel, Dialogs.dialogView.type);
		UnityEngine.Random.InitState(0);
		Dialogs.dialogView.buttonConfirm.onClick.Invoke();
		Assert.Equal(2, PersistantData.Data.gems);
		Assert.Equal("100", CardAmount(view));
		view.buttonClose.onClick.Invoke();
		Assert.Equal(gold + 200, PersistantData.Data.gold);
		Assert.Empty(LoggedExceptions);
	}

	[Fact]
	public void J12_FailedVideoLostGambleAndNoGemsLeaveTheRewardSingle()
	{
		Boot();
		int gold = PersistantData.Data.gold;
		string notified = null;
		GlobalEventManager.Events.requestNotification += (m, i, p) => notified = m;

		// A skipped video doubles nothing and offers the video again.
		Advertisement.result = ShowResult.Skipped;
		RewardView view = OfferGold(50);
		view.buttonVideo.onClick.Invoke();
		Assert.Equal("Show Video Failed", notified);
		Assert.Equal("50", CardAmount(view));
		Assert.True(view.buttonVideo.gameObject.activeSelf);

		// A losing roll spends the gem and says so.
		PersistantData.Data.gems = 1;
		view.buttonAlchemy.onClick.Invoke();
		UnityEngine.Random.InitState(1);
		Dialogs.dialogView.buttonConfirm.onClick.Invoke();
		Assert.Equal(0, PersistantData.Data.gems);
		Assert.Equal("No Luck!", Dialogs.dialogView.labelMessage.text);
		Assert.Equal("50", CardAmount(view));

		// With no gem left the gamble offers gems instead.
		Dialogs.dialogView.buttonConfirm.onClick.Invoke();
		view.buttonAlchemy.onClick.Invoke();
		Assert.True(Dialogs.promotionView.gameObject.activeSelf);
		Assert.Equal(0, PersistantData.Data.gems);

		view.buttonClose.onClick.Invoke();
		Assert.Equal(gold + 50, PersistantData.Data.gold);
	}
}
