// Stand-in for the Unity engine: WWW (no network), SystemInfo, and the Android Java bridge (logs the call, returns the default).
using System;

namespace UnityEngine.Rendering
{
	public enum GraphicsDeviceType { Null = 4 }
}

namespace UnityEngine
{
	/// <summary>Opens no connection: done at once, with an error and no text.</summary>
	public class WWW : IDisposable
	{
		public WWW(string url)
		{
			Debug.Log("WWW " + url + ": " + error);
		}

		public WWW(string url, byte[] postData) : this(url) { }

		public string error { get { return "no network in the stand-in"; } }
		public string text { get { return string.Empty; } }

		public void Dispose() { }
	}

	public enum DeviceType { Handheld = 1 }

	/// <summary>A fixed description of the stand-in device.</summary>
	public static class SystemInfo
	{
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string deviceModel { get { return "Stand-in device"; } }
		public static Rendering.GraphicsDeviceType graphicsDeviceType { get { return Rendering.GraphicsDeviceType.Null; } }
		public static string graphicsDeviceName { get { return "Null device"; } }
		public static string graphicsDeviceVendor { get { return "Stand-in"; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static int maxTextureSize { get { return 4096; } }
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
		public static int processorCount { get { return 4; } }
		public static int processorFrequency { get { return 2000; } }
		public static string processorType { get { return "ARMv7 (stand-in)"; } }
		public static int systemMemorySize { get { return 2048; } }
	}

	/// <summary>No Java runs here: each call is logged and returns the default value.</summary>
	public class AndroidJavaObject
	{
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Log(methodName, args);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			Log(methodName, args);
			return default(ReturnType);
		}

		private void Log(string methodName, object[] args)
		{
			Debug.Log("Android Java call " + className + "." + methodName + "(" + string.Join(", ", args) + ") skipped: no Java in the stand-in");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
