// Stand-in for UnityEngine.Debug: every log line goes to standard error with its level, so a run can be
// read. The stand-in-only event Logged lets a host or a test watch the log.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		static readonly object s_lock = new object();

		/// <summary>Raised for every line logged, with its level and text.</summary>
		public static event Action<LogType, string> Logged;

		/// <summary>The player is a release build.</summary>
		public static bool isDebugBuild
		{
			// Always false in this stub, unlike Unity, which answers true in the editor and in
			// development builds.
			get { return false; }
		}

		static void Write(LogType type, string text)
		{
			string label;
			switch (type)
			{
				case LogType.Error: label = "Error"; break;
				case LogType.Assert: label = "Assert"; break;
				case LogType.Warning: label = "Warning"; break;
				case LogType.Exception: label = "Exception"; break;
				default: label = "Log"; break;
			}
			lock (s_lock)
				Console.Error.WriteLine("[" + label + "] " + text);
			Action<LogType, string> h = Logged;
			if (h != null)
			{
				try
				{
					h(type, text);
				}
				catch (Exception)
				{
				}
			}
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		static string Format(string format, object[] args)
		{
			try
			{
				return string.Format(format, args);
			}
			catch (FormatException)
			{
				return format;
			}
		}

		public static void Log(object message) { Write(LogType.Log, Text(message)); }
		public static void Log(object message, Object context) { Write(LogType.Log, Text(message)); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, Format(format, args)); }
		public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, Text(message)); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, Text(message)); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, Format(format, args)); }
		public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, Text(message)); }
		public static void LogError(object message, Object context) { Write(LogType.Error, Text(message)); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, Format(format, args)); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, Format(format, args)); }

		public static void LogException(Exception exception)
		{
			LogException(exception, null);
		}

		public static void LogException(Exception exception, Object context)
		{
			string where = (object)context != null ? " (on " + context.name + ")" : "";
			Write(LogType.Exception, exception == null ? "Null" : exception.GetType().FullName + ": " + exception.Message + where + Environment.NewLine + exception.StackTrace);
		}

		/// <summary>
		/// These asserts always run here, unlike Unity, whose Debug.Assert calls are compiled only
		/// where UNITY_ASSERTIONS is defined.
		/// </summary>
		public static void Assert(bool condition)
		{
			if (!condition)
				Write(LogType.Assert, "Assertion failed");
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition)
				Write(LogType.Assert, Text(message));
		}

		public static void Assert(bool condition, string message)
		{
			if (!condition)
				Write(LogType.Assert, message);
		}

		public static void Assert(bool condition, object message, Object context)
		{
			if (!condition)
				Write(LogType.Assert, Text(message));
		}

		/// <summary>
		/// The draw calls and Break do nothing here, unlike Unity, where the lines are drawn in the
		/// scene view and Break pauses the editor.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }
	}
}
