using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a new main scene built by the example, with the app's output captured.</summary>
public abstract class SceneTest : IDisposable
{
    protected readonly StringWriter output = new StringWriter();

    protected SceneTest(string content = null)
    {
        Console.SetOut(output);
        Scene.Build(content);
        Host.Step();
    }

    protected static UIController ui => UIController.Instance;
    protected static GameObject find(string path) => Scene.Find(path);
    protected static T get<T>(string path) => Scene.Find(path).GetComponent<T>();
    protected static string text(string path) => get<Text>(path).text;
    protected static bool shown(string path) => Scene.Find(path).activeInHierarchy;
    protected static void run(string command) => Program.Run(command);
    protected static string lastNative => Host.NativeCalls.LastOrDefault();

    // The engine logs what the app's code throws in a frame and goes on; a test fails on it.
    public void Dispose() => Assert.Empty(Host.Errors);

    protected static void until(Func<bool> condition) => Assert.True(Host.RunUntil(condition), "timed out");
}
