// Stand-in for Unity: Debug (to standard error, and raised as Application.logMessageReceived) and Application (paths, log event)
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine;

public static class Debug
{
    public static void Log(object message) => Write(message, LogType.Log);

    public static void LogWarning(object message) => Write(message, LogType.Warning);

    public static void LogError(object message) => Write(message, LogType.Error);

    public static void LogException(Exception exception)
    {
        Application.Raise(exception.GetType().Name + ": " + exception.Message, exception.ToString(), LogType.Exception);
    }

    private static void Write(object pMessage, LogType pType)
    {
        string lText = pMessage == null ? "Null" : pMessage.ToString();
        Application.Raise(lText, null, pType);
    }
}

public static class Application
{
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static event LogCallback logMessageReceived;

    /// <summary>The program's folder (the build output): Resources/ and StreamingAssets/ are there.</summary>
    public static string dataPath => AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

    public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

    internal static void Raise(string pCondition, string pStack, LogType pType)
    {
        string lPrefix = pType == LogType.Log ? "" : pType + ": ";
        // Every message goes to standard error, prefixed with its type unless it is a plain Log.
        // Unity writes to its own editor or player log instead.
        Console.Error.WriteLine(lPrefix + pCondition + (pType == LogType.Exception ? Environment.NewLine + pStack : ""));
        LogCallback lHandlers = logMessageReceived;
        if (lHandlers != null)
        {
            try
            {
                lHandlers(pCondition, pStack ?? new StackTrace(3, false).ToString(), pType);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Exception in a logMessageReceived handler: " + e);
            }
        }
    }
}
