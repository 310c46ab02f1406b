using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh, as a new process would, with its own save folder.
/// </summary>
public abstract class GameFixture : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    // The same random numbers every run, so a round goes the same way each time.
    protected const int Seed = 7;

    protected GameFixture()
    {
        // The game's ad and tracking requests stay on this machine: a closed loopback port as the
        // proxy refuses them at once (ServiceTests points it at the ad server stand-in).
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
        PlayerHost.Start(SaveFolder, Seed);
    }

    // Whether that screen or popup is open.
    protected static bool Open(string name) { return PlayerHost.Find(name) != null; }

    public virtual void Dispose()
    {
        if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
    }
}
