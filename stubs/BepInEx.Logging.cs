// Stand-in for BepInEx's log source: each message is one console line with its level and source.
using System;

namespace BepInEx.Logging;

public class ManualLogSource
{
    private readonly string sourceName;

    public ManualLogSource(string sourceName)
    {
        this.sourceName = sourceName;
    }

    public void LogDebug(object data) => Log("Debug", data);

    public void LogInfo(object data) => Log("Info", data);

    public void LogWarning(object data) => Log("Warning", data);

    public void LogError(object data) => Log("Error", data);

    private void Log(string level, object data)
    {
        Console.WriteLine($"[{level,-7}:{sourceName}] {data}");
    }
}
