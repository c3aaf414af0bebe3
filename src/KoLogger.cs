/*
 * Routes log messages to subscribers of four static events, one per severity, after wrapping them
 * in a LogEntry with category, message, time, a fresh guid and, when useStackTraces is set, the
 * caller's file, line, type and a formatted stack trace. Each level's plain, Format and Rich
 * variants follow one pattern: return at once if the level has no subscriber, otherwise build the
 * entry and raise the event. Exceptions skip LogEntry and reach onLogException as the raw object.
 * Debug calls are dropped when BellanorConstants.isProductionBuild is set.
 */
namespace Bellanor.Core
{
	using System;
	using System.Diagnostics;
	using System.Reflection;
	using System.Text;

	/// <summary>
	/// This class enables debugging with named log categories
	/// </summary>
	public static class KoLogger
	{
		public const string UNCATEGORIZED = "Uncategorized";

		public enum LogType
		{
			Info,
			Warning,
			Error,
			Exception
		}

		public struct LogEntry
		{
			public LogType logType;
			public string category;
			public string message;

			public Guid guid;

			public HashedString richLogTag;
			public object richLogPayload;

			public Type callingType;
			public int line;
			public string file;
			public string stackTrace;

			public DateTime logTime;
		}

		public delegate void LogEvent(LogEntry logEntry);

		public delegate void LogExceptionEvent(Exception exception);

		/// <summary>
		/// Warnings and errors go only to their own events, not also to onLog, so a sink that wants
		/// every level must subscribe to all of them.
		/// </summary>
		public static event LogEvent onLog;
		public static event LogEvent onLogWarning;
		public static event LogEvent onLogError;
		public static event LogExceptionEvent onLogException;

		public static bool useStackTraces;

		public static void Debug(object message)
		{
			if(BellanorConstants.isProductionBuild)
					{ return; }

			Log(UNCATEGORIZED, message);
		}

		public static void Debug(string category, object message)
		{
			if (BellanorConstants.isProductionBuild)
					{ return; }

			Log(category, message);
		}

		/// <summary>
		/// The message is formatted before Debug checks the production flag, so the string.Format
		/// cost is paid even when the call is dropped.
		/// </summary>
		public static void DebugFormat(string category, string message, params object[] args)
		{
			Debug(category, string.Format(message, args));
		}

		public static void Log(object message)
		{
			Log(UNCATEGORIZED, message);
		}

		public static void Log(string category, object message)
		{
			// Checking for subscribers first skips building the entry, including the stack walk,
			// when nobody listens.
			if(onLog == null)
				return;

			LogEntry entry = ConstructLogEntry(useStackTraces);
			entry.category = category ?? UNCATEGORIZED;
			entry.message = message != null ? message.ToString() : null;
			entry.logType = LogType.Info;

			onLog(entry);
		}

		public static void LogFormat(string category, string message, params object[] args)
		{
			Log(category, string.Format(message, args));
		}

		/// <summary>
		/// Rich variants add a tag and an optional payload to the entry for subscribers that handle
		/// structured logs; otherwise they match the plain variant of the same level.
		/// </summary>
		public static void LogRich(HashedString richLogTag, string category, string message, object payload = null)
		{
			if (onLog == null)
				return;

			LogEntry entry = ConstructLogEntry(useStackTraces);
			entry.category = category ?? UNCATEGORIZED;
			entry.message = message != null ? message.ToString() : null;
			entry.logType = LogType.Info;
			entry.richLogTag = richLogTag;
			entry.richLogPayload = payload;

			onLog(entry);
		}

		public static void LogWarning(object message)
		{
			LogWarning(UNCATEGORIZED, message);
		}

		public static void LogWarning(string category, object message)
		{
			if(onLogWarning == null)
			{
				return;
			}

			LogEntry entry = ConstructLogEntry(useStackTraces);
			entry.category = category ?? UNCATEGORIZED;
			entry.message = message != null ? message.ToString() : null;
			entry.logType = LogType.Warning;

			onLogWarning(entry);
		}

		public static void LogWarningFormat(string category, string message, params object[] args)
		{
			LogWarning(category, string.Format(message, args));
		}

		public static void LogWarningRich(HashedString richLogTag, string category, string message, object payload = null)
		{
			if (onLogWarning == null)
				return;

			LogEntry entry = ConstructLogEntry(useStackTraces);
			entry.category = category ?? UNCATEGORIZED;
			entry.message = message != null ? message.ToString() : null;
			entry.logType = LogType.Warning;
			entry.richLogTag = richLogTag;
			entry.richLogPayload = payload;

			onLogWarning(entry);
		}

		public static void LogError(object message)
		{
			LogError(UNCATEGORIZED, message);
		}

		public static void LogError(string category, object message)
		{
			if(onLogError == null)
				return;

			LogEntry entry = ConstructLogEntry(useStackTraces);
			entry.category = category ?? UNCATEGORIZED;
			entry.message = message != null ? message.ToString() : null;
			entry.logType = LogType.Error;

			onLogError(entry);
		}

		public static void LogErrorFormat(string category, string message, params object[] args)
		{
			LogError(category, string.Format(message, args));
		}

		public static void LogErrorRich(HashedString richLogTag, string category, string message, object payload = null)
		{
			if (onLogError == null)
				return;

			LogEntry entry = ConstructLogEntry(useStackTraces);
			entry.category = category ?? UNCATEGORIZED;
			entry.message = message != null ? message.ToString() : null;
			entry.logType = LogType.Error;
			entry.richLogTag = richLogTag;
			entry.richLogPayload = payload;

			onLogError(entry);
		}

		public static void LogException(Exception exception)
		{
			if(onLogException == null)
				return;

			onLogException(exception);
		}

		/// <summary>
		/// Removes every subscriber of all four events, after which each log call returns without
		/// doing anything until handlers are added again.
		/// </summary>
		public static void ClearListeners()
		{
			onLog = null;
			onLogWarning = null;
			onLogError = null;
			onLogException = null;
		}

		public static LogEntry ConstructLogEntry(bool useStackTrace)
		{
			LogEntry entry = new LogEntry();

			if (useStackTrace)
			{
				// Frames are walked from the innermost outward, skipping frames declared in
				// KoLogger, so the recorded file and line belong to the first outside caller. For
				// Game.Update -> LogWarning(object) -> LogWarning(string, object) ->
				// ConstructLogEntry, frames 0 to 2 are skipped and frame 3, Game.Update, is used.
				int offsetIndex = 0;

				var stacktrace = new StackTrace(true);
				StackFrame stackFrame = null;
				MethodBase method = null;

				do
				{
					stackFrame = stacktrace.GetFrame(offsetIndex ++);
					method = stackFrame.GetMethod();
				}
				while(stackFrame != null && method.DeclaringType == typeof(KoLogger));

				entry.file = stackFrame.GetFileName();
				entry.line = stackFrame.GetFileLineNumber();
				entry.callingType = method.DeclaringType;
				entry.stackTrace = ConstructStackTrace(entry, stacktrace);
				entry.guid = Guid.NewGuid();
			}
			else
			{
				// Without stack traces the location fields hold neutral values, but each entry
				// still gets its own guid.
				entry.file = string.Empty;
				entry.line = 0;
				entry.callingType = default(System.Type);
				entry.stackTrace = string.Empty;
				entry.guid = Guid.NewGuid();
			}

			entry.logTime = DateTime.Now;

			return entry;
		}

		public static string ConstructStackTrace(LogEntry entry, StackTrace stackTrace)
		{
			var stringBuilder = new StringBuilder();

			// Produces one newline-terminated line per frame as "Type:Method (at file:line)",
			// leaving out KoLogger's own frames and frames whose method cannot be resolved.
			for (int i = 0; i < stackTrace.FrameCount; i++)
			{
				var sf = stackTrace.GetFrame(i);
				var method = sf.GetMethod();

				if (method == null)
					continue;

				// ignore all KoLogger methods
				if (method.DeclaringType == typeof(KoLogger))
				{
					continue;
				}

				stringBuilder.AppendFormat("{0}:{1} (at {2}:{3})\n", 
					method.DeclaringType.Name, method.Name, sf.GetFileName(), sf.GetFileLineNumber());
			}

			return stringBuilder.ToString();
		}
	}
}
