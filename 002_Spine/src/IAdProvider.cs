/// <summary>
/// One ad network as AdsProvider rotates through them.
/// </summary>
public interface IAdProvider
{
	/// <summary>
	/// The display maximums and counts are settable on each provider, so the rotating code can
	/// compare and reset them per network.
	/// </summary>
	string name { get; set; }
	int maxNumberOfInterstitialDisplays { get; set; }
	int maxNumberOfVideoDisplays { get; set; }
	int numberOfInterstitialsDisplayed { get; set; }
	int numberOfVideosDisplayed { get; set; }

	bool HasInterstitialReady();
	bool HasVideoReady();
	void ShowInterstitial(string location);
	void ShowVideo(string location);
	/// <summary>
	/// Cache calls take the same location string as the Show calls.
	/// </summary>
	void CacheInterstitial(string location);
	void CacheVideo(string location);
	void Initialize();
	/// <summary>
	/// Handlers take no arguments, so a provider reports only that the video was rewarded or
	/// failed.
	/// </summary>
	void SetOnVideRewardedHandler(AdsProviderVoidDelegate handler);
	void SetOnVideFailedHandler(AdsProviderVoidDelegate handler);
}

public delegate void AdsProviderVoidDelegate();
