// The host's scenes: each builds its objects and serialised fields as the scene file would, and
// each but the card pick (loaded on top of the result) holds its own fader.
using UnityEngine;

static partial class Scenes
{
    public static string current;

    public static void Build(string name)
    {
        current = name;
        switch (name)
        {
            case "Boot": Boot(); break;
            case "Title": Title(); break;
            case "Timming": Timming(); break;
            case "Game": Game(); break;
            case "Result": Result(); break;
            case "SelectCard": SelectCard(); break;
            case "StoryMain": StoryMain(); break;
            case "Edit": Edit(); break;
            case "Ending": Ending(); break;
            // "Main": the song list, whose script isn't in this code
        }
        if (name != "SelectCard")
        {
            var fader = Make.Object("Fader");
            var group = fader.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            Make.Add<Fader>(fader, ("group", group));
        }
    }
}
