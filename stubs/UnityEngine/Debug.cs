// Stand-in for the Unity engine: Debug (console log that also feeds Application.logMessageReceived).
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4,
	}

	public static class Debug
	{
		[ThreadStatic]
		static bool _reporting;

		static void Write(LogType type, string condition, string stackTrace)
		{
			if (type == LogType.Log)
			{
				Console.WriteLine(condition);
			}
			else
			{
				Console.Error.WriteLine(type + ": " + condition);
				if (type == LogType.Exception)
				{
					Console.Error.WriteLine(stackTrace);
				}
			}
			if (_reporting)
			{
				return;
			}
			_reporting = true;
			try
			{
				Application.ReportLog(condition, stackTrace, type);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Exception in a log handler: " + e);
			}
			finally
			{
				_reporting = false;
			}
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void Log(object message)
		{
			Write(LogType.Log, Text(message), "");
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, Text(message), "");
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, Text(message), Environment.StackTrace);
		}

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, ScriptTrace(exception));
		}

		/// <summary>The exception's trace without the runtime's frames (reflection and the like), which differ between
		/// the first call of a method and later ones: like Unity, the same throw is logged with the same trace.</summary>
		static string ScriptTrace(Exception exception)
		{
			var lines = new System.Collections.Generic.List<string>();
			foreach (string line in (exception.StackTrace ?? "").Split('\n'))
			{
				string frame = line.TrimStart();
				if (!frame.StartsWith("at System.") && !frame.StartsWith("at InvokeStub_"))
				{
					lines.Add(line);
				}
			}
			return string.Join("\n", lines);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Write(LogType.Log, string.Format(format, args), "");
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			Write(LogType.Warning, string.Format(format, args), "");
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
		{
		}
	}
}
