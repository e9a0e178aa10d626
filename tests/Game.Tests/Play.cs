using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game as the example host does: the server stand-in in-process, the first scene's
/// GameManager, and frames stepped until what a test waits for has happened.
/// </summary>
public static class Play
{
    /// <summary>
    /// Starts the server stand-in and, once per process, the game on a fresh data folder.
    /// </summary>
    public static void Start()
    {
        GameServer.Server.Start();
        if (GameObject.Find("GameManager") == null)
        {
            Host.DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            new GameObject("GameManager").AddComponent<GameManager>();
        }
    }

    /// <summary>
    /// Steps frames until done is true, at most 3000 frames and 20 seconds.
    /// </summary>
    public static void Until(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        for (int frame = 0; frame < 3000 && watch.Elapsed.TotalSeconds < 20 && !done(); frame++)
        {
            Host.Step(1 / 30f);
            Thread.Sleep(1);
        }
        Assert.True(done());
    }

    /// <summary>
    /// Steps the given number of frames.
    /// </summary>
    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Step(1 / 30f);
        }
    }
}
