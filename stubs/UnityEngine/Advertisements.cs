// Stand-in for the Unity engine: Unity Ads (UnityEngine.Advertisements), an ad is shown at once and the log says so.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed = 0, Skipped = 1, Finished = 2 }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		/// <summary>What the outside program answers: every placement ready, every ad watched to the end. A test may change these.</summary>
		public static bool ready = true;
		public static ShowResult result = ShowResult.Finished;

		public static bool IsReady(string placementId)
		{
			return ready;
		}

		public static void Show(string placementId)
		{
			Show(placementId, null);
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			ShowResult shown = ready ? result : ShowResult.Failed;
			Debug.Log("Unity Ads: ad '" + placementId + "' shown by the stand-in, result " + shown);
			if (showOptions != null && showOptions.resultCallback != null)
			{
				showOptions.resultCallback(shown);
			}
		}
	}
}
