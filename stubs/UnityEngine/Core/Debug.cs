// Stand-in for the Unity engine: UnityEngine.Debug, the console log. Every call prints one line to standard output
// (warnings "Warning: ", errors "Error: ", exceptions "Exception: "); newlines in a message become spaces.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Write("", message);
		}

		public static void Log(object message, Object context)
		{
			Write("", message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Write("", string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		public static void LogWarning(object message, Object context)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message)
		{
			Write("Error: ", message);
		}

		public static void LogError(object message, Object context)
		{
			Write("Error: ", message);
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			Write("Error: ", string.Format(format, args));
		}

		public static void LogException(Exception exception)
		{
			if (exception == null)
			{
				Write("Exception: ", "null");
				return;
			}
			// Only the exception type, message and throwing method are printed; Unity's
			// LogException also logs the stack trace.
			string at = exception.TargetSite == null ? "" : " (at " + exception.TargetSite.DeclaringType + "." + exception.TargetSite.Name + ")";
			Write("Exception: ", exception.GetType().FullName + ": " + exception.Message + at);
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}

		static void Write(string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			text = (text ?? "").Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
			Console.Out.WriteLine(prefix + text);
		}
	}
}
