// The host's chart editor scene: the edit generator with its cursor, notes and beat bars, the judgement
// the generator sets up (it judges nothing here: disabled), the editor's title with the maker window,
// the song info window and the file window.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

static partial class Scenes
{
    static void Edit()
    {
        // Note and long-note prefabs sit under the note parent inside SyncPivot, so moving
        // SyncPivot moves the placed notes.
        var canvas = Make.Object("Canvas").transform;
        var root = Make.Object("EditGenerator", canvas);
        var syncPivot = Make.Object("SyncPivot", root.transform).transform;
        var noteParent = Make.Object("Notes", syncPivot).transform;
        // Eight beat bars, "BeatBar0" to "BeatBar7", sit under SyncPivot beside the notes.
        var bars = Enumerable.Range(0, 8).Select(i => (RectTransform)Make.Object($"BeatBar{i}", syncPivot).transform).ToArray();
        // The heightOffset of -100 matches the Game and Timming scenes. The BeatBarManager moves
        // relative to the generator's root.
        Make.Add<EditGenerator>(root, ("cursorText", Make.Text("Cursor", canvas)), ("musicAudio", Make.Audio("Music", canvas)), ("musicVideo", Make.Part<VideoPlayer>("Video", canvas)),
            ("noteParent", noteParent), ("notePrefab", Make.Note<Note>(noteParent)), ("longNotePrefab", Make.Note<LongNote>(noteParent)),
            ("syncPivot", (RectTransform)syncPivot), ("heightOffset", -100f),
            ("beatManager", Make.Add<BeatBarManager>(Make.Object("BeatBars", root.transform), ("bars", bars), ("movePivot", root.transform))));
        // This Judgement gets only the closet bundle, with no result or events, unlike the one in
        // the Game scene.
        Make.Add<Judgement>(Make.Object("Judgement", canvas), ("closetBundle", HostAssets.closet)).enabled = false;

        var info = Make.Object("EditInfoUI", canvas);
        // Each of the three windows below has a child panel created with the flag false, and its
        // texts sit inside that panel.
        var makerPanel = Make.Object("MakerPanel", info.transform, false);
        Make.Add<EditInfoUI>(info, ("titleText", Make.Text("EditorTitle", info.transform)), ("infoText", Make.Text("EditorInfo", info.transform)),
            ("makerPanel", makerPanel), ("makerText", Make.Text("Maker", makerPanel.transform)));
        var musicInfo = Make.Object("EditMusicInfo", canvas);
        var infoPanel = Make.Object("MusicInfoPanel", musicInfo.transform, false);
        Make.Add<EditMusicInfo>(musicInfo, ("panel", infoPanel), ("infoText", Make.Text("MusicInfo", infoPanel.transform)));
        // The directory window holds three texts: a title, the file list and the name being typed.
        var directory = Make.Object("EditDirectory", canvas);
        var directoryPanel = Make.Object("DirectoryPanel", directory.transform, false);
        Make.Add<EditDirectory>(directory, ("panel", directoryPanel), ("titleText", Make.Text("Directory", directoryPanel.transform)),
            ("listText", Make.Text("Files", directoryPanel.transform)), ("nameText", Make.Text("FileName", directoryPanel.transform)));
    }
}
