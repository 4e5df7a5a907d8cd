// The host's part of the game: it builds each scene's objects and serialised fields as the scene file
// would, runs frames and reads the player's keys from standard input, a line a frame.
//   dotnet run --project examples/Host -- DATA_DIR < script
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Assembly-CSharp.Tests")]

static class Program
{
    /// <summary>
    /// Data comes from the first argument or a default folder, and saves go in its "save"
    /// subfolder. The scene loader must be set before Engine.Load so that "Boot" is built by
    /// Scenes.Build.
    /// </summary>
    static void Main(string[] args)
    {
        Application.dataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "examples/Host/data");
        Application.persistentDataPath = Path.Combine(Application.dataPath, "save");
        Engine.sceneLoader = Scenes.Build;
        Engine.Load("Boot", false);

        string line;
        // One command per input line. At end of input the loop ends and the engine quits.
        while ((line = Console.ReadLine()) != null)
        {
            Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
        Engine.Quit();
    }

    /// <summary>
    /// The first word picks the command. Anything else is read as key names pressed for one frame.
    /// An empty line makes words empty, FirstOrDefault gives null, and the default case runs one
    /// frame with no keys.
    /// </summary>
    static void Run(string[] words)
    {
        switch (words.FirstOrDefault())
        {
            case "wait":
                // For example, "wait 30" runs 30 frames with nothing pressed.
                for (int i = int.Parse(words[1]); i > 0; i--) Frame();
                return;
            case "scene":
                // Records the scene being left before the new one loads.
                TimmingGuide.beforeScene = Scenes.current;
                SceneManager.LoadScene(words[1]);
                Frame();
                return;
            case "song":
                User.Instance.isStoryMode = false;
                // The form is either "song random" or "song NAME MODE". First throws if no bundle
                // has that root file name, and Enum.Parse throws on an unknown mode.
                if (words[1] == "random")
                {
                    User.Instance.selectedBundle = BundlePackage.userRecord.GetRandomMusic();
                }
                else
                {
                    var bundle = BundlePackage.allBundles.First(b => b.rootFileName == words[1]);
                    bundle.ChangeMode(Enum.Parse<MODE>(words[2]));
                    User.Instance.selectedBundle = bundle;
                }
                Console.WriteLine($"song {User.Instance.selectedBundle.rootFileName} {User.Instance.selectedBundle.mode}");
                return;
            case "story":
                if (words.Length > 1)
                {
                    // A difficulty word starts a new story save; "story" alone keeps the current
                    // one.
                    BundlePackage.storyBundle.NewSaveFile(Enum.Parse<STORY_DIFFICULT>(words[1]), true);
                }
                User.Instance.isStoryMode = true;
                return;
            default:
                // An unknown key name makes Enum.Parse throw, which ends the program.
                Frame(words.Select(Enum.Parse<KeyCode>).ToArray());
                return;
        }
    }

    static void Frame(params KeyCode[] keys)
    {
        // Keys are set before the frame so that this frame's Input reads them.
        Engine.SetKeys(keys);
        Engine.Frame();
    }
}
