using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditTests : IDisposable
{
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
        foreach (KeyCode key in keys) Play.Frames(2, key);
    }

    [Fact]
    public void OpenSaveAsReopenAndConfirmInfo()
    {
        Editor();
        Keys(KeyCode.O, KeyCode.Return);
        MusicSheet sheet = Music.Instance.sheet;
        NoteData[] notes = sheet.notes;
        Assert.Contains("파일 열기 완료", printed.ToString());
        Assert.Equal(8, notes.Length);

        Keys(KeyCode.A, KeyCode.Alpha2, KeyCode.Return);
        string saved = File.ReadAllText(Paths.GetMusicFilePath(FOLDER, "FirstStep Messi2", "txt"));
        Assert.Contains("파일 저장 완료", printed.ToString());
        Assert.DoesNotContain("notes", saved);

        Keys(KeyCode.N, KeyCode.O, KeyCode.DownArrow, KeyCode.Return);
        Assert.Equal("FirstStep Messi2", sheet.fileName);
        Assert.Equal(notes, sheet.notes);
        Assert.Contains("EditorInfo: FirstStep - host (BPM 120)\nMessi Lv.1 / 제작자 host / 노트 8개", printed.ToString());

        string infoPath = Paths.GetMusicFilePath(FOLDER, "FirstStep", "info");
        string info = File.ReadAllText(infoPath);
        Keys(KeyCode.I, KeyCode.Escape);
        Assert.Equal(info, File.ReadAllText(infoPath));
        Keys(KeyCode.I, KeyCode.Return);
        Assert.Contains("기본 정보를 성공적으로 변경했습니다.", printed.ToString());
        Assert.NotEqual(info, File.ReadAllText(infoPath));
        Assert.Equal(CryptManager.Decrypt(info), CryptManager.Decrypt(File.ReadAllText(infoPath)));
    }

    [Fact]
    public void SaveChecksAndUnsavedChangesAsk()
    {
        Editor();
        Keys(KeyCode.S, KeyCode.Return);
        Assert.Contains("저장 실패\n제작자 이름이 비었습니다.", printed.ToString());
        Keys(KeyCode.O, KeyCode.Return, KeyCode.N, KeyCode.A, KeyCode.Return);
        Assert.Contains("저장 실패\n노트 정보가 없습니다.", printed.ToString());

        Keys(KeyCode.O, KeyCode.Return);
        MusicSheet sheet = Music.Instance.sheet;
        sheet.level = 9;
        Assert.EndsWith("EditorTitle: FirstStep Messi*\n", printed.ToString());

        // 취소하면 채보가 그대로, 저장 안 함 뒤 파일 창을 Esc로 닫아도 그대로
        Keys(KeyCode.N, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return);
        Keys(KeyCode.O, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return);
        Keys(KeyCode.O, KeyCode.RightArrow, KeyCode.Return, KeyCode.Escape);
        Assert.Contains("새로 만들기\n변경 내용을 저장하시겠습니까?", printed.ToString());
        Assert.Contains("파일 열기\n변경 내용을 저장하시겠습니까?", printed.ToString());
        Assert.True(sheet.IsChange);
        Assert.Equal(9, sheet.level);
        Assert.Equal(8, sheet.notes.Length);

        // 저장을 고르면 같은 파일에 저장하고 새로 만듭니다
        Keys(KeyCode.N, KeyCode.Return);
        Assert.False(sheet.IsChange);
        Assert.Empty(sheet.notes);
        Assert.Contains("\"level\": 9", CryptManager.Decrypt(File.ReadAllText(Paths.GetMusicFilePath(FOLDER, "FirstStep Messi", "txt"))));
    }
}
