// The host's timing room: the three guides (music sync, note sync, demo), each a root of its own with
// its generator, judgement and texts on the built-in timing sheet; the first is active, each wakes the next.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Video;
using TUTORIAL = TimmingGuide.TUTORIAL;

static partial class Scenes
{
    static readonly string[][] timmingPages =
    {
        new[] { "싱크 조절실에 오신 것을 환영해요!\n먼저 노래 싱크를 맞춰봅시다.", "노트가 판정선에 닿을 때 D F J K 키를 눌러주세요.\n오차값을 보고 [ ] 키로 노래 싱크를 맞춥니다." },
        new[] { "이번에는 노트 싱크를 맞춰봅시다.", "노트가 소리보다 빠르거나 늦게 보이면\n- = 키로 노트의 위치를 옮겨주세요." },
        new[] { "이제 실제 플레이처럼 쳐봅시다.", "1 2 키로 배속을, [ ] - = 키로 싱크를 바꿀 수 있어요.\n다 되었으면 Enter, 튜토리얼은 F1 키를 눌러주세요." },
    };

    static void Timming()
    {
        Make.Part<Camera>("Main Camera", null);
        var room = Make.Object("Room").transform;
        Make.GearUI(room);
        // The BGM, the option handler and the timing clip are built once and passed to all three
        // guides.
        var bgm = Make.Add<TimmingBGM>(Make.Object("BGM", room), ("source", Make.Audio("BGMSource", room, Make.Clip("timming_bgm", 10f))));
        var handler = Make.Part<OptionHandler>("Option", room);
        AudioClip clip = null;
        // The callback stores the loaded clip in the local. The guides below receive whatever
        // value it holds when they are built.
        MusicDB.LoadAudioClip(Path.Combine(AppContext.BaseDirectory, "Resources", "Timming", "Timming.wav"), loaded => clip = loaded);

        GameObject next = null;
        // The loop runs backwards so that each guide can be given the one after it. Demo is built
        // first with next null, NoteSync then gets Demo, and MusicSync gets NoteSync.
        for (var type = TUTORIAL.Demo; type >= TUTORIAL.MusicSync; type--)
        {
            next = TimmingGuideRoot(type, next, clip, bgm, handler);
        }
    }

    static GameObject TimmingGuideRoot(TUTORIAL type, GameObject next, AudioClip clip, TimmingBGM bgm, OptionHandler handler)
    {
        // Only the MusicSync root gets true for the third argument.
        var root = Make.Object(type.ToString(), null, type == TUTORIAL.MusicSync);
        var parent = root.transform;
        var generator = Make.Object("Generator", parent);
        var syncPivot = Make.Object("SyncPivot", generator.transform).transform;
        var gearBackPivot = Make.Object("GearBackPivot", parent).transform;
        var gearBasePivot = Make.Object("GearBasePivot", parent).transform;
        var offsetPanel = Make.Object("OffsetPanel", parent);
        var tutorial = Make.Object("Tutorial", parent);
        var tutorialPanel = Make.Object("TutorialPanel", tutorial.transform, false);

        // The note prefabs are parented to the guide's root rather than SyncPivot. This guide uses
        // four beat bars where the Game scene uses eight.
        var guide = Make.Add<TimmingGuide>(generator, ("musicAudio", Make.Audio("Music", parent)), ("musicVideo", Make.Part<VideoPlayer>("Video", parent)),
            ("noteParent", syncPivot), ("notePrefab", Make.Note<Note>(parent)), ("longNotePrefab", Make.Note<LongNote>(parent)),
            ("syncPivot", (RectTransform)syncPivot), ("heightOffset", -100f),
            ("beatManager", Make.Add<BeatBarManager>(Make.Object("BeatBars", generator.transform), ("movePivot", generator.transform),
                ("bars", Enumerable.Range(0, 4).Select(i => (RectTransform)Make.Object($"BeatBar{i}", syncPivot).transform).ToArray()))),
            ("gearBackPivot", gearBackPivot), ("gearBack", Make.Part<GearBack>("GearBack", gearBackPivot)),
            ("gearBasePivot", gearBasePivot), ("gearBase", Make.Part<GearBase>("GearBase", gearBasePivot)),
            ("speedText", Make.Text("NoteSpeed", parent)), ("noteSyncText", Make.Text("NoteSync", parent)), ("musicSyncText", Make.Text("MusicSync", parent)),
            ("infoFile", Make.Resource("Timming/Timming.info")), ("sheetFile", Make.Resource("Timming/Timming.txt")), ("audioClip", clip),
            ("handler", handler), ("hotKeySe", Make.Audio("HotKeySe", parent, Make.Clip("hotkey", 0.2f))),
            ("offsetMilliPanel", offsetPanel), ("offsetMilliText", Make.Text("Offset", offsetPanel.transform)),
            ("realJudgeLine", (RectTransform)Make.Part<Animation>("RealJudgeLine", parent).transform), ("tutorialType", type),
            ("noteSyncTurorial", Make.Add<StoryTutorial>(tutorial, ("panel", tutorialPanel), ("pageText", Make.Text("Guide", tutorialPanel.transform)),
                ("pages", timmingPages[(int)type]))),
            ("bgm", bgm), ("closet", new Closet()), ("tipPanel", Make.Object("TipPanel", parent)), ("nextGuide", next));

        // This event carries three values (judge, double, double), so it is built directly and
        // bound to the guide's OnHitMilliText.
        var onHitOffset = new UnityEvent<Judgement.JUDGE, double, double>();
        onHitOffset.AddListener(guide.OnHitMilliText);
        // The judgement is set after the guide is added because its onEndJudge needs the guide's
        // OnEndJudgement.
        Make.Set(guide, "judgement", Make.Add<TimmingJudgement>(Make.Object("Judgement", parent), ("closetBundle", HostAssets.closet),
            ("result", HostAssets.result), ("onEndJudge", Make.Event(guide.OnEndJudgement)), ("onHitOffset", onHitOffset),
            ("hotKeys", Enumerable.Range(0, 4).Select(i => Make.Text($"HotKey{i}", parent)).ToArray())));
        return root;
    }
}
