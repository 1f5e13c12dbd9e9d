// Stand-in for the Unity engine: Application (an Android device build; scenes load through EngineLoop).
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
		WebGLPlayer = 17,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2,
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		static string _persistentDataPath;
		static NetworkReachability _reachability = NetworkReachability.NotReachable;

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		/// <summary>The profile folder. Settable by the start and the tests; defaults to "persistent" under the current directory.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (_persistentDataPath == null)
				{
					_persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
				}
				Directory.CreateDirectory(_persistentDataPath);
				return _persistentDataPath;
			}
			set { _persistentDataPath = value; }
		}

		public static int targetFrameRate { get; set; } = -1;

		/// <summary>No network is ever used: NotReachable unless a test sets otherwise.</summary>
		public static NetworkReachability internetReachability
		{
			get { return _reachability; }
			set { _reachability = value; }
		}

		public static string loadedLevelName
		{
			get { return EngineLoop.LoadedScene; }
		}

		public static void LoadLevel(string name)
		{
			EngineLoop.RequestLoad(name);
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		/// <summary>Nothing is drawn, so no picture is written; the request is logged.</summary>
		public static void CaptureScreenshot(string filename)
		{
			Debug.Log("Application.CaptureScreenshot: " + filename);
		}

		internal static void ReportLog(string condition, string stackTrace, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler != null)
			{
				handler(condition, stackTrace, type);
			}
		}
	}
}
