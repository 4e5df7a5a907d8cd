// The host's result scene: ResultManager (with its video and audio) and the screen parts it fills.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

static partial class Scenes
{
    static void Result()
    {
        var root = Make.Object("Result");
        // Only the components are added here; no field is set to them.
        root.AddComponent<VideoPlayer>();
        root.AddComponent<AudioSource>();
        var prefabs = Make.Object("Prefabs", root.transform, false);
        // The panels are built in this fixed order, which is also the order of the scores array.
        var scores = new[] { "Combo", "Hit", "Perfect", "Great", "Good", "Bad", "Miss", "Rate", "Score" }.Select(name => Score(name, root.transform)).ToArray();
        var commant = Make.Object("Commant", root.transform);
        // The talker prefab is built by the StoryMain helper under the Prefabs holder. resultData
        // is the same instance the Game scene's Judgement receives.
        Make.Add<ResultManager>(root, ("talkerPrefab", Talker(prefabs.transform)), ("resultData", HostAssets.result), ("resultMusicInfo", MusicInfo(root.transform)),
            ("rank", Rank(root.transform)), ("commant", Make.Add<ResultCommant>(commant, ("commantText", Make.Text("Commant", commant.transform)))),
            ("submitAudio", Make.Audio("Submit", root.transform, Make.Clip("submit"))), ("urlPanel", Make.Object("UrlPanel", root.transform)),
            ("submitPanel", Make.Object("SubmitPanel", root.transform)), ("scores", scores));
    }

    static ResultMusicInfo MusicInfo(Transform parent)
    {
        var info = Make.Object("MusicInfo", parent);
        // The info object is its own panel and carries the album image. There are eight mode
        // panels, "Mode0" to "Mode7".
        return Make.Add<ResultMusicInfo>(info, ("panel", info), ("albumImage", info.AddComponent<Image>()), ("equipMarkImage", Make.Part<Image>("EquipMark", info.transform)),
            ("titleText", Make.Text("Title", info.transform)), ("artistText", Make.Text("Artist", info.transform)),
            ("modePanels", Enumerable.Range(0, 8).Select(i => Make.Object($"Mode{i}", info.transform)).ToArray()));
    }

    static ResultRank Rank(Transform parent)
    {
        var rank = Make.Object("RankPanel", parent);
        var anim = rank.AddComponent<Animation>();
        // The clip is both the default clip and stored under its own name, so it can be played
        // either way.
        anim.clip = Make.AnimationClip("Rank_Appear", 1f, "OnEndAppear", 1f);
        anim.AddClip(anim.clip, anim.clip.name);
        // RankImage is a non-public nested type, so its entries are built through reflection.
        // Array.CreateInstance gives an array of that exact type, which the field can hold.
        var type = typeof(ResultRank).GetNestedType("RankImage", BindingFlags.NonPublic);
        var images = Array.CreateInstance(type, 6);
        // Entry i gets rank (RANK)i and sprites named with i. For example, i = 2 gives (RANK)2,
        // "RankDown2" and "RankUp2".
        for (int i = 0; i < images.Length; i++)
        {
            var image = Activator.CreateInstance(type);
            Make.Set(image, "rank", (RANK)i);
            Make.Set(image, "downSprite", Make.Sprite($"RankDown{i}"));
            Make.Set(image, "upSprite", Make.Sprite($"RankUp{i}"));
            images.SetValue(image, i);
        }
        return Make.Add<ResultRank>(rank, ("anim", anim), ("kageEffectAnim", Make.Part<Animation>("KageEffect", rank.transform)),
            ("group", rank.AddComponent<CanvasGroup>()), ("rankUpImage", Make.Part<Image>("RankUp", rank.transform)), ("rankDownImage", Make.Part<Image>("RankDown", rank.transform)),
            ("rankText", Make.Text("Rank", rank.transform)), ("rankImages", images));
    }

    static ResultScore Score(string name, Transform parent)
    {
        // For example, "Hit" makes "HitPanel" with the texts "Hit" and "HitDiff" and a "HitNew"
        // mark.
        var panel = Make.Object(name + "Panel", parent);
        return Make.Add<ResultScore>(panel, ("panel", panel), ("scoreText", Make.Text(name, panel.transform)), ("increaseText", Make.Text(name + "Diff", panel.transform)),
            ("newText", Make.Add<NewMark>(Make.Object(name + "New", panel.transform, false)).gameObject));
    }

    /// <summary>The "NEW" mark, a fixed text that the scene shows by activating it: printed when it appears.</summary>
    class NewMark : MonoBehaviour
    {
        void OnEnable()
        {
            // Unity calls this each time the object becomes active, so a mark shown twice prints
            // twice, for example "ComboNew: NEW".
            Console.WriteLine($"{name}: NEW");
        }
    }
}
