// Stand-in for the ad-network SDKs: the shared behaviour of the network providers that never have an ad ready (no network).
using UnityEngine;

/// <summary>
/// An ad network that never has an interstitial or a video ready: it logs each request, and a
/// video shown anyway reports failure.
/// </summary>
public abstract class NoFillAdProvider : IAdProvider
{
	public string name { get; set; }
	public int maxNumberOfInterstitialDisplays { get; set; }
	public int maxNumberOfVideoDisplays { get; set; }
	public int numberOfInterstitialsDisplayed { get; set; }
	public int numberOfVideosDisplayed { get; set; }

	private readonly string network;
	private AdsProviderVoidDelegate onVideoFailed;

	protected NoFillAdProvider(string network)
	{
		this.network = network;
	}

	public void Initialize()
	{
		name = network;
		maxNumberOfInterstitialDisplays = 3;
		maxNumberOfVideoDisplays = 3;
		numberOfInterstitialsDisplayed = 0;
		numberOfVideosDisplayed = 0;
		Debug.Log("ADS::" + network + " stand-in::Initialize (no ads)");
	}

	public bool HasInterstitialReady()
	{
		return false;
	}

	public bool HasVideoReady()
	{
		return false;
	}

	public void ShowInterstitial(string location)
	{
		Debug.Log("ADS::" + network + " stand-in::no interstitial to show at " + location);
	}

	public void ShowVideo(string location)
	{
		Debug.Log("ADS::" + network + " stand-in::no video to show at " + location);
		if (onVideoFailed != null)
		{
			onVideoFailed();
		}
	}

	public void CacheInterstitial(string location)
	{
		Debug.Log("ADS::" + network + " stand-in::no interstitial to cache at " + location);
	}

	public void CacheVideo(string location)
	{
		Debug.Log("ADS::" + network + " stand-in::no video to cache at " + location);
	}

	public void SetOnVideRewardedHandler(AdsProviderVoidDelegate handler)
	{
	}

	public void SetOnVideFailedHandler(AdsProviderVoidDelegate handler)
	{
		onVideoFailed = handler;
	}
}
