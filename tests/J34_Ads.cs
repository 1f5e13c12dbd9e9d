using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class J34_Ads : GameTest
{
	public override void Dispose()
	{
		Advertisement.ready = true;
		Advertisement.result = ShowResult.Finished;
		base.Dispose();
	}

	int Shown(string placement)
	{
		return LoggedMessages.Count(l => l.StartsWith("Unity Ads: ad '" + placement + "' shown"));
	}

	[Fact]
	public void J34_InterstitialsFollowTheBundledRulesAndRemoveAdsStopsThem()
	{
		Boot();
		AdsProvider ads = AdsProvider.instance;
		int failures = 0;
		ads.onInterstitialFailedToDisplay += () => failures++;

		// The bundled "adsrules" drop three requests before one is shown, by a network AdsProvider registers.
		for (int i = 0; i < 3; i++)
		{
			ads.ShowInterstitial(AdsProvider.LocationDefault);
		}
		Assert.Equal(0, Shown("video"));
		// The level's end schedules one for the next map load.
		ads.ScheduleIntestitialOnMap(0);
		ReloadMap();
		Assert.Equal(1, Shown("video"));
		ReloadMap();
		Assert.Equal(1, Shown("video"));
		Assert.Equal(0, failures);

		// Remove-ads stops interstitials, not rewarded videos.
		GameDefinitions.RemoveAds();
		for (int i = 0; i < 8; i++)
		{
			ads.ShowInterstitial(AdsProvider.LocationDefault);
		}
		Assert.Equal(1, Shown("video"));
		Assert.False(GameDefinitions.AdsAllowed());

		int rewarded = 0, failed = 0;
		ads.onVideoRewarded += () => rewarded++;
		ads.onVideoFailedToDisplay += () => failed++;
		Assert.True(ads.HasVideo());
		Platform.ShowVideoAd();
		Assert.Equal(1, Shown("rewardedVideo"));
		Assert.Equal(1, rewarded);

		// A skipped video is a failure and rewards nothing.
		Advertisement.result = ShowResult.Skipped;
		Platform.ShowVideoAd();
		Assert.Equal(1, rewarded);
		Assert.Equal(1, failed);

		// With no network ready, the video request fails.
		Advertisement.ready = false;
		Assert.False(ads.HasVideo());
		Platform.ShowVideoAd();
		Assert.Equal(2, Shown("rewardedVideo"));
		Assert.Equal(2, failed);
	}

	[Fact]
	public void J34_NewerSavedRulesReplaceTheBundledOnes()
	{
		// Sorted by order: fyber (never ready) is asked first, then unity shows; no request is dropped.
		// The videos name only a network that is not registered.
		Directory.CreateDirectory(PersistentPath);
		File.WriteAllText(Path.Combine(PersistentPath, "adr.txt"),
			"{\"version\":2,\"numberOfTriesBeforeShowingInterstitial\":0," +
			"\"orderOfProvidersForInterstitials\":[{\"name\":\"unity\",\"interstitialsOrder\":1},{\"name\":\"fyber\",\"interstitialsOrder\":0}]," +
			"\"orderOfProvidersForVideos\":[{\"name\":\"chartboost\"}]}");
		Boot();
		AdsProvider ads = AdsProvider.instance;
		int videoFailed = 0;
		ads.onVideoFailedToDisplay += () => videoFailed++;

		LoggedMessages.Clear();
		ads.ShowInterstitial(AdsProvider.LocationDefault);
		int cached = LoggedMessages.FindIndex(l => l.StartsWith("ADS::fyber stand-in::no interstitial to cache"));
		int shown = LoggedMessages.FindIndex(l => l.StartsWith("Unity Ads: ad 'video' shown"));
		Assert.True(cached >= 0 && shown > cached);
		ads.ShowInterstitial(AdsProvider.LocationDefault);
		Assert.Equal(2, Shown("video"));

		Assert.False(ads.HasVideo());
		ads.ShowVideo(AdsProvider.LocationDefault);
		Assert.Equal(0, Shown("rewardedVideo"));
		Assert.Equal(1, videoFailed);
	}

	[Fact]
	public void J34_SavedRulesOfTheSameVersionAreIgnored()
	{
		Directory.CreateDirectory(PersistentPath);
		File.WriteAllText(Path.Combine(PersistentPath, "adr.txt"),
			"{\"version\":1,\"numberOfTriesBeforeShowingInterstitial\":0," +
			"\"orderOfProvidersForInterstitials\":[{\"name\":\"chartboost\"}],\"orderOfProvidersForVideos\":[{\"name\":\"chartboost\"}]}");
		Boot();

		for (int i = 0; i < 4; i++)
		{
			AdsProvider.instance.ShowInterstitial(AdsProvider.LocationDefault);
		}
		Assert.Equal(1, Shown("video"));
	}
}
