// Stand-in for the BepInEx loader's log source: prints "[Level:Source] message" lines.
using System;

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public string SourceName { get; }

        /// <summary>Where the lines go; the console unless the host points it elsewhere.</summary>
        public static Action<string> Output = Console.WriteLine;

        public ManualLogSource(string sourceName) => SourceName = sourceName;

        private void Log(string level, object data) => Output($"[{level,-7}:{SourceName,10}] {data}");

        public void LogDebug(object data) => Log("Debug", data);
        public void LogError(object data) => Log("Error", data);
        public void LogFatal(object data) => Log("Fatal", data);
        public void LogInfo(object data) => Log("Info", data);
        public void LogMessage(object data) => Log("Message", data);
        public void LogWarning(object data) => Log("Warning", data);
    }
}

namespace BepInEx.Logging
{
    /// <summary>The loader's log hub; src only names it in a using alias.</summary>
    public static class Logger
    {
    }
}
