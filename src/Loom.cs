using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs work on its own thread and hands actions back to the main thread, which runs them in Update.
/// </summary>
public class Loom : MonoBehaviour
{
    private static Loom current;
    private readonly List<Action> actions = new List<Action>();

    public static Thread StartSingleThread(ThreadStart start, System.Threading.ThreadPriority priority)
    {
        current = JJManager<Loom>.Instance;
        Thread thread = new Thread(start);
        thread.Priority = priority;
        thread.IsBackground = true;
        thread.Start();
        return thread;
    }

    public static void DispatchToMainThread(Action action)
    {
        lock (current.actions)
        {
            current.actions.Add(action);
        }
    }

    void Update()
    {
        Action[] pending;
        lock (actions)
        {
            pending = actions.ToArray();
            actions.Clear();
        }
        foreach (Action action in pending)
        {
            action();
        }
    }
}
