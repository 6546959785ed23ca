// Stand-in for UnityEngine's Debug: log lines go to standard error with a prefix per level.
// Setting the environment variable UNITY_STANDIN_LOG=0 silences them.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly bool quiet = Environment.GetEnvironmentVariable("UNITY_STANDIN_LOG") == "0";

		public static void Log(object message) { Write("[Log] ", message, null); }
		public static void Log(object message, Object context) { Write("[Log] ", message, context); }
		public static void LogWarning(object message) { Write("[Warning] ", message, null); }
		public static void LogWarning(object message, Object context) { Write("[Warning] ", message, context); }
		public static void LogError(object message) { Write("[Error] ", message, null); }
		public static void LogError(object message, Object context) { Write("[Error] ", message, context); }
		// As Unity's: the exception's type and message, then its stack trace (the stand-in logs so each exception a script
		// throws, and the frame goes on).
		public static void LogException(Exception exception) { Write("[Error] ", exception.GetType().FullName + ": " + exception.Message + "\n" + exception.StackTrace, null); }

		static void Write(string prefix, object message, Object context)
		{
			if (quiet)
			{
				return;
			}
			string text = message == null ? "Null" : message.ToString();
			if (!ReferenceEquals(context, null))
			{
				text += " (context: " + context.name + ")";
			}
			Console.Error.WriteLine(prefix + text);
		}
	}
}
