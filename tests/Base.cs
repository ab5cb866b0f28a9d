using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean engine and reads the log.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly List<string> Log = new();

    protected EngineTest()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Application.logMessageReceived += OnLog;
    }

    public void Dispose() => Application.logMessageReceived -= OnLog;

    private void OnLog(string condition, string stackTrace, LogType type) => Log.Add(condition);
}
