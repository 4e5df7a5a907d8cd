using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditTests : IDisposable
{
    /// <summary>
    /// Editor() redirects console output, and Dispose restores it for the next test.
    /// </summary>
    readonly TextWriter console = Console.Out;
    readonly StringWriter printed = new StringWriter();
    const string FOLDER = "Music/FirstStep";

    public void Dispose()
    {
        Console.SetOut(console);
    }

    // 곡 목록에서 FirstStep을 고르고 에디터 씬을 엽니다. 그 뒤로 화면에 찍힌 글은 printed에 모입니다.
    void Editor()
    {
        Play.NewData();
        Play.Boot();
        User.Instance.selectedBundle = BundlePackage.allBundles.First(b => b.rootFileName == "FirstStep");
        Play.Scene("Edit");
        Console.SetOut(printed);
    }

    static void Keys(params KeyCode[] keys)
    {
        // Two frames per key, so each press is released before the next.
        foreach (KeyCode key in keys) Play.Frames(2, key);
    }

    // 커서를 16분 음표(BPM 120: 125ms) steps칸 올립니다.
    static void Cursor(int steps)
    {
        Keys(Enumerable.Repeat(KeyCode.UpArrow, steps).ToArray());
    }

    [Fact]
    public void PlacedNotesMakerAndLevelAreSavedAndOpenAgain()
    {
        Editor();
        Keys(KeyCode.O, KeyCode.Return);
        Assert.Contains("파일 열기 완료", printed.ToString());
        Assert.Equal(8, Music.Instance.sheet.notes.Length);

        Keys(KeyCode.N, KeyCode.M, KeyCode.H, KeyCode.Return, KeyCode.Equals, KeyCode.Equals);
        // 8 steps × 125 ms = 1000 ms, where the first single note lands.
        Cursor(8);
        Keys(KeyCode.D);
        Cursor(4);
        Keys(KeyCode.J, KeyCode.J, KeyCode.F); // 같은 자리의 노트를 다시 누르면 지웁니다
        // Lanes D, F, J and K are indexes 0 to 3. Each note sits 4 steps (500 ms) after the last,
        // at 2000, 2500 and 3000.
        foreach (KeyCode lane in new[] { KeyCode.J, KeyCode.K, KeyCode.D })
        {
            Cursor(4);
            Keys(lane);
        }
        Cursor(8);
        // Shift+D after 8 more steps (1000 ms) turns the lane 0 note at 3000 into a long note
        // ending at 4000.
        Play.Frames(2, KeyCode.LeftShift, KeyCode.D);
        // The trailing * marks unsaved changes.
        Assert.EndsWith("EditorTitle: 새 채보*\n", printed.ToString());

        Keys(KeyCode.S, KeyCode.Alpha2, KeyCode.Return);
        Assert.Contains("파일 저장 완료", printed.ToString());
        // The saved file has no plain "notes" key, showing it was written encrypted.
        Assert.DoesNotContain("notes", File.ReadAllText(Paths.GetMusicFilePath(FOLDER, "FirstStep Messi2", "txt")));

        Keys(KeyCode.N, KeyCode.O, KeyCode.DownArrow, KeyCode.Return);
        MusicSheet sheet = Music.Instance.sheet;
        Assert.Equal(("FirstStep Messi2", "hosth", 3, false), (sheet.fileName, sheet.Maker, sheet.level, sheet.IsChange));
        Assert.Equal(new[] { (NOTE.Single, 0, 1000.0, 1000.0), (NOTE.Single, 1, 1500, 1500), (NOTE.Single, 2, 2000, 2000), (NOTE.Single, 3, 2500, 2500), (NOTE.Long, 0, 3000, 4000) },
            sheet.notes.Select(n => (n.type, n.index, n.headMilliSec, n.tailMilliSec)));
    }

    [Fact]
    public void SaveChecksAndUnsavedChangesAsk()
    {
        Editor();
        // Saving the empty new sheet fails on the maker first, then on the notes.
        Keys(KeyCode.S, KeyCode.Return);
        Assert.Contains("저장 실패\n제작자 이름이 비었습니다.", printed.ToString());
        Keys(KeyCode.O, KeyCode.Return, KeyCode.N, KeyCode.A, KeyCode.Return);
        Assert.Contains("저장 실패\n노트 정보가 없습니다.", printed.ToString());

        Keys(KeyCode.O, KeyCode.Return, KeyCode.Equals);
        MusicSheet sheet = Music.Instance.sheet;
        Assert.EndsWith("EditorTitle: FirstStep Messi*\n", printed.ToString());

        // 취소하면 채보가 그대로, 저장 안 함 뒤 파일 창을 Esc로 닫아도 그대로
        Keys(KeyCode.N, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return);
        Keys(KeyCode.O, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return);
        Keys(KeyCode.O, KeyCode.RightArrow, KeyCode.Return, KeyCode.Escape);
        Assert.Contains("새로 만들기\n변경 내용을 저장하시겠습니까?", printed.ToString());
        Assert.Contains("파일 열기\n변경 내용을 저장하시겠습니까?", printed.ToString());
        Assert.True(sheet.IsChange);
        Assert.Equal(2, sheet.level);
        Assert.Equal(8, sheet.notes.Length);

        // 저장을 고르면 같은 파일에 저장하고 새로 만듭니다
        Keys(KeyCode.N, KeyCode.Return);
        Assert.False(sheet.IsChange);
        Assert.Empty(sheet.notes);
        Assert.Contains("\"level\": 2", CryptManager.Decrypt(File.ReadAllText(Paths.GetMusicFilePath(FOLDER, "FirstStep Messi", "txt"))));
    }

    [Fact]
    public void InfoWindowCancelLeavesTheInfoAndConfirmWritesItAndRedrawsTheBeat()
    {
        Editor();
        string infoPath = Paths.GetMusicFilePath(FOLDER, "FirstStep", "info");
        string info = File.ReadAllText(infoPath);
        // Reads the editor bundle's private info field.
        MusicInfo Info() => Play.Field<EditMusicBundle>(EditGenerator.Instance, "bundle").info;

        // Esc closes the info window without writing, so the file and the bundle's info stay the
        // same.
        Keys(KeyCode.I, KeyCode.X, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Backspace, KeyCode.Alpha5, KeyCode.Escape);
        Assert.Equal(info, File.ReadAllText(infoPath));
        Assert.Equal(("FirstStep", 120), (Info().title, Info().bpm));

        // 제목이 비면 Enter로 확인되지 않고 창이 그대로 남습니다
        Keys(KeyCode.I);
        // Nine backspaces clear the nine-letter title "FirstStep".
        Keys(Enumerable.Repeat(KeyCode.Backspace, 9).ToArray());
        Keys(KeyCode.Return, KeyCode.Escape);
        Assert.Equal(info, File.ReadAllText(infoPath));
        Assert.Equal(("FirstStep", 120), (Info().title, Info().bpm));

        // x is appended to the title. Two downs reach the BPM field, where 120 becomes 12 and then
        // 125.
        Keys(KeyCode.I, KeyCode.X, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Backspace, KeyCode.Alpha5, KeyCode.Return);
        Assert.Contains("기본 정보를 성공적으로 변경했습니다.", printed.ToString());
        MusicInfo saved = JsonUtility.FromJson<MusicInfo>(CryptManager.Decrypt(File.ReadAllText(infoPath)));
        Assert.Equal(("FirstStepx", 125, "host"), (saved.title, saved.bpm, saved.artist));
        var bars = Play.Field<RectTransform[]>(UnityEngine.Object.FindObjectOfType<BeatBarManager>(), "bars");
        // Bar spacing is FIXED_BEAT_HEIGHT × speed × 60 / BPM, so this checks that the new 125 BPM
        // is used.
        Assert.Equal(Music.FIXED_BEAT_HEIGHT * User.Instance.UserSpeed * 60f / 125, bars[1].localPosition.y - bars[0].localPosition.y, 2);
    }
}
