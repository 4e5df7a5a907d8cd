// The host's story main scene: the stage flow, the story talk and StoryMainManager.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
    static void StoryMain()
    {
        var root = Make.Object("StoryMain");
        // Two sprites per member key, kept in key order: "f{k}01" then "f{k}02". That gives 18
        // sprites.
        var sprites = HostAssets.memberKeys.SelectMany(k => new[] { Make.Sprite($"f{k}01"), Make.Sprite($"f{k}02") }).ToArray();
        // Six stage panels plus a hidden one, all built by FlowPanel. The bundle is the shared
        // HostAssets.story.
        var flower = Make.Add<StageFlower>(root, ("nextText", Make.Text("Next", root.transform)), ("backLine", Make.Part<Image>("BackLine", root.transform)),
            ("memberSprites", sprites), ("flowPanels", Enumerable.Range(0, 6).Select(i => FlowPanel($"Stage{i}", root.transform)).ToArray()),
            ("hiddenPanel", FlowPanel("Hidden", root.transform)), ("bundle", HostAssets.story),
            ("wakgoodVoice", Make.Audio("WakgoodVoice", root.transform, Make.Clip("w09"))), ("memberVoice", Make.Audio("MemberVoice", root.transform)));
        Make.Add<StoryMainManager>(root, ("flower", flower), ("talker", Talker(root.transform)));
    }

    /// <summary>
    /// Each panel gets an image, a "Blind" child and a state text named after the panel.
    /// </summary>
    static StageFlowPanel FlowPanel(string name, Transform parent)
    {
        var panel = Make.Object(name, parent);
        return Make.Add<StageFlowPanel>(panel, ("memberImage", panel.AddComponent<Image>()), ("blind", Make.Object("Blind", panel.transform)), ("stateText", Make.Text(name, panel.transform)));
    }

    /// <summary>
    /// The result scene also uses this helper to build its talker prefab.
    /// </summary>
    static StoryTalker Talker(Transform parent)
    {
        var talker = Make.Object("StoryTalker", parent);
        return Make.Add<StoryTalker>(talker, ("nameText", Make.Text("TalkName", talker.transform)), ("talkText", Make.Text("Talk", talker.transform)));
    }
}
