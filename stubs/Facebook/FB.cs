// Stand-in for the Facebook SDK (Facebook.Unity): FB, its delegates and IShareResult; no network, it only logs.
using System;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result);

	public interface IShareResult
	{
		bool Cancelled { get; }
		string Error { get; }
		string PostId { get; }
	}

	/// <summary>
	/// Init succeeds at once; a share completes at once and its result reaches the callback:
	/// a success without a post id, unless a test set cancelNextShareForTest.
	/// </summary>
	public static class FB
	{
		/// <summary>For tests: the next share answers cancelled (then this goes back to false).</summary>
		public static bool cancelNextShareForTest;

		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			Debug.Log("Facebook stand-in: initialized");
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void ActivateApp()
		{
			Debug.Log("Facebook stand-in: app activated");
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			ShareResult result = new ShareResult(cancelNextShareForTest);
			cancelNextShareForTest = false;
			Debug.Log("Facebook stand-in: share link " + contentURL + " \"" + contentTitle + "\" " + (result.Cancelled ? "cancelled" : "shared"));
			if (callback != null)
			{
				callback(result);
			}
		}

		private class ShareResult : IShareResult
		{
			public ShareResult(bool cancelled)
			{
				Cancelled = cancelled;
			}

			public bool Cancelled { get; private set; }
			public string Error { get { return null; } }
			public string PostId { get { return null; } }
		}
	}
}
