// The host's scenes: each builds its objects and serialised fields as the scene file would.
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
    }
}
