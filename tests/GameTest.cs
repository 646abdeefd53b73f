using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a fresh world through the example host, with its own save file and a record of the log.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(PlayerPrefs.path);
    }

    /// <summary>Starts the named scene and runs the commands, one a line.</summary>
    protected static void Play(string scene, string commands = "")
    {
        Host.Start(scene);
        Do(commands);
    }

    protected static string Do(string commands) =>
        string.Concat(commands.Split('\n').Select(l => l.Trim()).Where(l => l != "").Select(Host.Exec));

    protected static GameObject Find(string name) => Host.Find(name);

    protected static T Get<T>(string name) where T : Component => Host.Find(name).GetComponent<T>();

    protected static Game.Mode Mode => Game.instance.state.Mode;
}
