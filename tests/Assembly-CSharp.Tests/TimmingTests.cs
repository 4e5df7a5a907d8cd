/*
 * Runs the sync-adjustment room. OpenRoom resets and boots, captures Console, enters Timming as if
 * from Title, steps through the guide pages and waits for the music. Press lands a key on a chosen
 * frame after the music starts. Last keeps only the printed text from the latest occurrence of a
 * label, so checks read the newest Offset text. One test measures a hit, uses the hotkeys and
 * reloads the saved settings; the other calls OnHitMilliText directly.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using JUDGE = Judgement.JUDGE;

public class TimmingTests
{
    // Opens the room from the title, reads its guide pages and runs until the sheet's music starts.
    static StringWriter OpenRoom(out string data)
    {
        data = Play.NewData();
        Play.Boot();
        var output = new StringWriter();
        Console.SetOut(output);
        // Setting Title here is why finishing the room returns to Title.
        TimmingGuide.beforeScene = "Title";
        Play.Scene("Timming");
        Guide();
        return output;
    }

    static void Guide()
    {
        Play.Frames(3);
        Play.Frames(2, KeyCode.Return);
        Play.Frames(2, KeyCode.Return);
        Play.Until(() => Music.Instance.audio.isPlaying);
    }

    // Frame k after the music starts hears k/60 s.
    static void Press(int frames, KeyCode key)
    {
        Play.Frames(frames - 1);
        Play.Frames(1, key);
    }

    /// <summary>
    /// A label that was never printed makes LastIndexOf return -1, and Substring then throws.
    /// </summary>
    static string Last(StringWriter output, string text) => output.ToString().Substring(output.ToString().LastIndexOf(text));

    [Fact]
    public void GuidesMeasureTheHitsKeepTheHotkeysAndLoopTheSheet()
    {
        var output = OpenRoom(out string data);
        Assert.Contains("Guide: 싱크 조절실에 오신 것을 환영해요!", output.ToString());
        Assert.StartsWith("Offset: 오차값을 측정해봅시다\n평균 : 0밀리초", Last(output, "Offset: "));

        // Frame 60 hears exactly 1 s, so the hit lands on time and reads +0 ms.
        Press(60, KeyCode.D);
        Assert.StartsWith("Offset: <color=#FBC02D>아주 정확해요!</color>\n평균 : +0밀리초\n현재 : +0밀리초", Last(output, "Offset: "));

        Play.Frames(1, KeyCode.RightBracket);
        Assert.Contains("MusicSync: 노래 싱크 : +1", output.ToString());
        // When the sheet loops, the offset text goes back to its starting prompt.
        Play.Until(() => Last(output, "Offset: ").StartsWith("Offset: 오차값을 측정해봅시다"));

        // Each pass goes back through the guide pages and then presses one hotkey: Equals raises
        // note sync by 1 and Alpha2 sets speed 3.1.
        foreach (var key in new[] { KeyCode.Equals, KeyCode.Alpha2 })
        {
            Play.Frames(2, KeyCode.Return);
            Play.Frames(2, KeyCode.Return);
            Guide();
            Play.Frames(2, key);
        }
        Assert.Contains("NoteSync: 노트 싱크 : +1", output.ToString());
        Assert.Contains("NoteSpeed: 현재 배속:x3.1", output.ToString());
        Assert.Contains("다 되었으면 Enter", output.ToString());
        Play.Frames(2, KeyCode.Return);
        Play.Frames(2, KeyCode.Return);
        Play.Until(() => Scenes.current == "Title");

        // After NewData, persistentDataPath is pointed back at the first run's save folder, so
        // User reads what the room saved.
        Play.NewData();
        Application.persistentDataPath = Path.Combine(data, "save");
        Assert.Equal((1, 1), (User.Instance.SyncOffset, User.Instance.NoteOffset));
        Assert.Equal(3.1, User.Instance.UserSpeed, 3);
    }

    [Fact]
    public void OffsetTextBandsByThePerfectWindowAndAveragesOnlyTheHits()
    {
        var output = OpenRoom(out _);
        var guide = UnityEngine.Object.FindObjectOfType<TimmingGuide>();
        double perfect = Judgement.Instance.GetPerfectJudgeMilliSec();
        var bands = new[] { (50, "아주 정확해요!"), (-51, "약간 빨라요"), (100, "조금 느려요"), (-101, "많이 빨라요"), (130, "많이 느려요") };
        foreach (var (milliSec, band) in bands)
        {
            // At 441/10 samples per ms, (1000+ms)*441/10 puts the music ms past the 1000 ms note;
            // for 50 that is 46305 samples, or 1050 ms.
            Music.Instance.audio.timeSamples = (1000 + milliSec) * 441 / 10;
            guide.OnHitMilliText(JUDGE.Good, perfect, 1000);
            Assert.Contains(band + "</color>\n", Last(output, "Offset: "));
        }
        string text = Last(output, "Offset: ");
        guide.OnHitMilliText(JUDGE.Miss, perfect, 1000);
        guide.OnHitMilliText(JUDGE.None, perfect, 1000);

        Assert.Equal(text, Last(output, "Offset: "));
        // (50 - 51 + 100 - 101 + 130) / 5 = 25.6 is shown as +26. The Miss and None calls leave
        // the text unchanged.
        Assert.Contains("평균 : +26밀리초\n현재 : +130밀리초\n", text);
    }
}
