using UnityEngine;
using Xunit;

public class J34_Ads : GameTest
{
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

		// Remove-ads stops interstitials.
		GameDefinitions.RemoveAds();
		for (int i = 0; i < 8; i++)
		{
			ads.ShowInterstitial(AdsProvider.LocationDefault);
		}
		Assert.Equal(1, Shown("video"));
		Assert.False(GameDefinitions.AdsAllowed());
	}

	static string Rules(int version)
	{
		return "{\"version\":" + version + ",\"numberOfTriesBeforeShowingInterstitial\":0," +
			"\"orderOfProvidersForInterstitials\":[{\"name\":\"unity\",\"interstitialsOrder\":1,\"numberOfDisplaysForInterstitials\":2},{\"name\":\"fyber\",\"interstitialsOrder\":0}]," +
			"\"orderOfProvidersForVideos\":[{\"name\":\"chartboost\"}]}";
	}

	[Fact]
	public void J34_NewerSavedRulesReplaceTheBundledOnes()
	{
		// Saved rules of the bundled version are ignored: the bundled ones drop the first request.
		Directory.CreateDirectory(PersistentPath);
		File.WriteAllText(Path.Combine(PersistentPath, "adr.txt"), Rules(1));
		Boot();
		AdsProvider.instance.ShowInterstitial(AdsProvider.LocationDefault);
		Assert.Equal(0, Shown("video"));

		// Newer saved rules apply at the next start. Sorted by order: fyber (never ready) is asked
		// first, then unity shows its rule's two in a row before the rotation hands back to fyber.
		// The videos name only a network that is not registered.
		EngineLoop.Reset();
		ResetStatics();
		Scenes.Register();
		File.WriteAllText(Path.Combine(PersistentPath, "adr.txt"), Rules(2));
		Boot();
		AdsProvider ads = AdsProvider.instance;
		int videoFailed = 0;
		ads.onVideoFailedToDisplay += () => videoFailed++;
		Func<int> fyberAsked = () => LoggedMessages.Count(l => l.StartsWith("ADS::fyber stand-in::no interstitial to cache"));

		ads.ShowInterstitial(AdsProvider.LocationDefault);
		ads.ShowInterstitial(AdsProvider.LocationDefault);
		Assert.Equal(2, Shown("video"));
		Assert.Equal(1, fyberAsked());
		ads.ShowInterstitial(AdsProvider.LocationDefault);
		Assert.Equal(3, Shown("video"));
		Assert.Equal(2, fyberAsked());

		Assert.False(ads.HasVideo());
		ads.ShowVideo(AdsProvider.LocationDefault);
		Assert.Equal(0, Shown("rewardedVideo"));
		Assert.Equal(1, videoFailed);
	}
}
