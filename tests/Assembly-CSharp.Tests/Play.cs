// Test helper: a fresh game data folder and the host's scenes, driven frame by frame.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests share static engine state, so parallel runs are disabled above.
/// </summary>
static class Play
{
    /// <summary>A new data folder with the host's shipped songs; Application's paths point at it.</summary>
    public static string NewData()
    {
        Engine.Reset();
        // User and Setting singletons are cleared through reflection, so each test rebuilds them
        // from the new paths.
        foreach (var type in new[] { typeof(User), typeof(Setting) })
            type.GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        // A unique temp folder per call keeps tests from reading each other's saves.
        string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        string shipped = Path.Combine(AppContext.BaseDirectory, "data", "Music");
        foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(data, "Music", Path.GetRelativePath(shipped, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        Application.dataPath = data;
        Application.persistentDataPath = Path.Combine(data, "save");
        Engine.sceneLoader = Scenes.Build;
        return data;
    }

    /// <summary>Boots the game as the host does and runs until the title scene.</summary>
    public static void Boot()
    {
        Engine.Load("Boot", false);
        Until(() => Scenes.current == "Title");
    }

    public static void Frames(int count, params KeyCode[] keys)
    {
        for (int i = 0; i < count; i++)
        {
            // Keys are held only on the first frame; later frames release them.
            Engine.SetKeys(i == 0 ? keys : new KeyCode[0]);
            Engine.Frame();
        }
    }

    public static void Until(Func<bool> done, int maxFrames = 3600)
    {
        // The condition is checked before each frame, so one that is already true runs no frames.
        // The test fails after maxFrames (3600).
        for (int i = 0; i < maxFrames && !done(); i++) Frames(1);
        Assert.True(done(), "not reached in time");
    }

    /// <summary>A script's serialised field, as the scene file holds it.</summary>
    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(target);
    }

    public static void Scene(string name)
    {
        SceneManager.LoadScene(name);
        Frames(1);
    }
}
