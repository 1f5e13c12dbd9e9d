/*
 * Static platform helpers for screen shape, quality setup, frame rate, links and ad calls. Each ad
 * call does nothing when AdsProvider.instance is null.
 */
using UnityEngine;

public class Platform
{
	static Platform _instance = null;
	
	public enum Quality {NOT_SET, LOW, MEDIUM, HIGH}
	public enum ScreenRatio {RATIO_16X9, RATIO_4X3, RATIO_3X2}
	
	public static Quality quality {get;private set;}
	
	public static Platform sharedPlatform
	{
		get
		{
			if (_instance == null)
				_instance = new Platform();
			return _instance;
		}
	}

	
	public static void PostAchievement(string achPlatfromId, int progress)
	{
		if (Application.isEditor)
			return;
	}
	
	/// <summary>
	/// 1024x768 is 1.33 and gives 4:3, and 960x640 is 1.5 and gives 3:2. Anything outside 1.2–1.6,
	/// such as 1.78 or a portrait ratio below 1, falls back to 16:9.
	/// </summary>
	public static ScreenRatio GetScreenRatio()
	{
		var screenRatio = (float)Screen.width / (float)Screen.height;
		if ((Mathf.Abs(screenRatio - 1.3f) < 0.1f))
			return ScreenRatio.RATIO_4X3;
		if (Mathf.Abs(screenRatio - 1.5f) < 0.1f)
			return ScreenRatio.RATIO_3X2;
		
		return ScreenRatio.RATIO_16X9;
	}
	
	/// <summary>
	/// Quality is reset first, so only the editor path sets HIGH and every other platform leaves it
	/// NOT_SET. The editor also registers three resource fallbacks in the order shown.
	/// </summary>
	public static void SetPlatform()
	{
		quality = Quality.NOT_SET;
		if (Application.isEditor)
		{
			ResourceManager.AddFallBackOption("IPAD3");
			ResourceManager.AddFallBackOption("IPHONE4");
			ResourceManager.AddFallBackOption("UNIVERSAL");
			quality = Quality.HIGH;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			SetupIphone();
		}
	}
	
	static void SetupIphone()
	{
	}
	
	public static int DesiredFrameRate()
	{
		return 60; // everyone basically supports 60
	}
	
	
	public static void OpenLink(string link)
	{
		Application.OpenURL(link);	
	}
	
	/// <summary>
	/// Only the web link is opened; fbAppLink is not read.
	/// </summary>
	public static void OpenFacebook(string fbAppLink, string fbWebLink)
	{
		Application.OpenURL(fbWebLink);	
	}
	
	public static void RateApp()
	{
	}

	public static float GetScrollSpeed()
	{
		return 1f;
	}

	public static int GetVideoCost()
	{
		return 0;
	}

	public static void ShowVideoAd()
	{
		if (AdsProvider.instance != null)
			AdsProvider.instance.ShowVideo(AdsProvider.LocationDefault);
	}

	public static void AllowChartboostAds()
	{
		if (AdsProvider.instance != null)
			AdsProvider.instance.AllowAdsViews();
	}

	public static void ShowAdsAtLocation(string location)
	{
		if (AdsProvider.instance != null)
			AdsProvider.instance.ShowInterstitial(location);
	}

	public static void ShowMoreGames()
	{
	}

	public static void DisplayAchievements()
	{
	}
}
