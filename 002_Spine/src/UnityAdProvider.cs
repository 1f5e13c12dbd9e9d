/*
 * Adapts Unity Ads to IAdProvider: interstitials use the video placement and rewarded videos the
 * rewardedVideo placement. Each show raises a counter that AdsProvider compares with its cap. Only
 * rewarded shows report a result, through the two handlers AdsProvider supplies.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdProvider : IAdProvider {

    public string name { get; set; }
    public int maxNumberOfInterstitialDisplays { get; set; }
    public int maxNumberOfVideoDisplays { get; set; }

    public int numberOfInterstitialsDisplayed { get; set; }
    public int numberOfVideosDisplayed { get; set; }

    private AdsProviderVoidDelegate onVideoRewarded;
    private AdsProviderVoidDelegate onVideoFailed;
    private UnityEngine.Advertisements.ShowOptions showOptions;

    public bool HasInterstitialReady()
    {
        return Advertisement.IsReady("video");
    }

    public bool HasVideoReady()
    {
        return Advertisement.IsReady("rewardedVideo");
    }

    public void ShowInterstitial(string location)
    {
        Debug.LogWarning("ADS::UnityAds::Show Interstitial");
        // Counted before Show is called, whether or not the ad then displays.
        numberOfInterstitialsDisplayed++;
        Advertisement.Show("video");

    }

    public void ShowVideo(string location)
    {
        Debug.LogWarning("ADS::UnityAds::Show Video");
        numberOfVideosDisplayed++;
        Advertisement.Show("rewardedVideo", showOptions);

    }

    /// <summary>
    /// Left empty, so readiness depends only on Advertisement.IsReady.
    /// </summary>
    public void CacheInterstitial(string location)
    {

    }

    public void CacheVideo(string location)
    {

    }

    public void Initialize()
    {
        Debug.LogWarning("ADS::UnityAds::Initialize");
        // Must match a descriptor name in the ad rules for AdsProvider to use this provider.
        name = "unity";
        // Each kind gets three shows, until the ad rules set these caps, before AdsProvider moves on
        // to the next network and resets these counters to zero.
        maxNumberOfInterstitialDisplays = 3;
        maxNumberOfVideoDisplays = 3;
        numberOfInterstitialsDisplayed = 0;
        numberOfVideosDisplayed = 0;

        showOptions = new UnityEngine.Advertisements.ShowOptions();
        showOptions.resultCallback = HandleShowResult;
    }

    public void SetOnVideRewardedHandler(AdsProviderVoidDelegate handler) { this.onVideoRewarded = handler; }
    public void SetOnVideFailedHandler(AdsProviderVoidDelegate handler) { this.onVideoFailed = handler; }

    /// <summary>
    /// A finished video calls the reward handler, a skipped or failed one calls the failure
    /// handler, and any other result calls neither.
    /// </summary>
    private void HandleShowResult(UnityEngine.Advertisements.ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.LogWarning("ADS::UnityAds::Rewarded video finished");
                if (onVideoRewarded != null) { onVideoRewarded(); }
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("ADS::UnityAds::Rewarded video skipped");
                if (onVideoFailed != null) { onVideoFailed(); }
                break;
            case ShowResult.Failed:
                Debug.LogWarning("ADS::UnityAds::Rewarded video failed");
                if (onVideoFailed != null) { onVideoFailed(); }
                break;
        }
    }
}
