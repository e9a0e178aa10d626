using System;
using System.Collections.Generic;
using System.Threading;
using LogFramework;

/// <summary>
/// Runs work on a worker thread and hands actions back to the frame loop's thread, where its
/// Update runs them on the next frame.
/// </summary>
public class Loom : MonoSingleton<Loom>
{
    private static readonly List<Action> queued = new List<Action>();
    private readonly List<Action> running = new List<Action>();

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Runs the action on a new background thread. It is called on the frame loop's thread, so the
    /// Loom object that runs the queued actions is made there.
    /// </summary>
    public static void RunAsync(Action action)
    {
        _ = Instance;
        Thread thread = new Thread(() =>
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogController.LogError(typeof(Loom), e);
            }
        });
        thread.IsBackground = true;
        thread.Start();
    }

    /// <summary>
    /// Queues the action for the next frame. Safe from any thread.
    /// </summary>
    public static void QueueOnMainThread(Action action)
    {
        lock (queued)
        {
            queued.Add(action);
        }
    }

    private void Update()
    {
        lock (queued)
        {
            running.AddRange(queued);
            queued.Clear();
        }
        foreach (Action action in running)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogController.LogError(this, e);
            }
        }
        running.Clear();
    }
}
