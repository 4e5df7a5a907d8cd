/*
 * Runs the result scene end to end. ShowResult writes a play of the shipped "FirstStep" song into
 * BundlePackage.resultData, records it through userRecord and loads the Result scene. Screen
 * captures Console output and runs frames until an expected line appears, so assertions read what
 * the scene printed. The tests cover a first play, a worse second play against it, and a
 * story-mode win whose save file is decrypted and checked.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultTests
{
    /// <summary>Records a play of the shipped song as the play scene does, then opens the result.</summary>
    static void ShowResult(int perfect, int miss)
    {
        User.Instance.selectedBundle = BundlePackage.allBundles.First(b => b.rootFileName == "FirstStep");
        var result = BundlePackage.resultData;
        // Every hit is perfect and highCombo equals the hit count. For 8 perfect and 0 misses:
        // rate 100, score 8000, rank (RANK)5. For 4 and 4: rate 50, score 4000, rank (5*4/8 = 2.5
        // → 2).
        result.noteScore = new NoteScore { highCombo = perfect, hitCount = perfect, perfect = perfect, miss = miss };
        result.rate = 100f * perfect / (perfect + miss);
        result.score = perfect * 1000;
        result.rank = (RANK)(5 * perfect / (perfect + miss));
        BundlePackage.userRecord.OnRecord(result, false);
        Play.Scene("Result");
    }

    [Fact]
    public void ResultShowsThePlayAgainstTheHighScoreThenGoesBack()
    {
        Play.NewData();
        Play.Boot();
        var screen = new Screen();
        ShowResult(8, 0);

        string text = screen.Until("Commant: ");
        // On a first play the diffs are counted up from zero, so combo and rate show a rise and
        // both rate and score are marked NEW.
        foreach (string line in new[] { "Combo: 8", "Rate: 100.00%", "Score: 8,000", "ComboDiff: <color=#00BFA5>▲ 8",
            "GreatDiff: <color=#C3C3C3>- 0", "RateDiff: <color=#00BFA5>▲ 100.00%", "RateNew: NEW", "ScoreNew: NEW",
            "Rank: 리카게", "Commant: 완벽 그 자체! 리듬의 카게!" })
            Assert.Contains(line, text);
        Play.Until(() => Play.Field<Animation>(UnityEngine.Object.FindObjectOfType<ResultRank>(), "kageEffectAnim").gameObject.activeSelf);
        // With no video URL, Tab shows a popup; Return then goes back to Main.
        screen.Until("Popup: 동영상 URL이 존재하지 않습니다.", KeyCode.Tab);
        screen.Until("scene Main", KeyCode.Return);
    }

    [Fact]
    public void AWorsePlayShowsDownAndMoreMissesInRedThenTabOpensTheVideo()
    {
        Play.NewData();
        Play.Boot();
        var screen = new Screen();
        ShowResult(8, 0);
        // Return leaves the first result, so the second play is compared with the 8-perfect
        // record.
        screen.Until("scene Main", KeyCode.Return);
        ShowResult(4, 4);

        string text = screen.Until("Commant: ");
        // Combo 4 against 8 and rate 50% against 100% show as red drops; misses rise by 4, also in
        // red.
        foreach (string line in new[] { "ComboDiff: <color=#E62828>▼ 4", "MissDiff: <color=#E62828>▲ 4", "RateDiff: <color=#E62828>▼ 50.00%", "Rank: 프로" })
            Assert.Contains(line, text);
        Assert.DoesNotContain("NEW", text);
        // Once the bundle has a url, Tab prints "open" followed by that url.
        User.Instance.selectedBundle.info.url = "https://video";
        screen.Until("open https://video", KeyCode.Tab);
    }

    [Theory]
    [InlineData(STORY_DIFFICULT.Easy, true)]
    [InlineData(STORY_DIFFICULT.Hell, false)]
    public void AStoryWinTalksPicksACardBelowHellAndSavesTheStory(STORY_DIFFICULT difficult, bool picks)
    {
        Play.NewData();
        Play.Boot();
        var story = BundlePackage.storyBundle;
        story.NewSaveFile(difficult, false);
        story.value.storyLevel = 1;
        // Stage 0 holds only the shipped song, and storyLevel 1 is announced as the 2nd song.
        story.value.stages[0] = new Stage(STORY_CATEGORY.INE, new[] { "FirstStep" });
        User.Instance.isStoryMode = true;
        var screen = new Screen();
        ShowResult(8, 0);

        string text = screen.Until("scene StoryMain", KeyCode.Return);
        Assert.Contains("Talk: 2번째 곡도 해냈구나!", text);
        // Below Hell the win offers cards and Return takes the bracketed Tree Lv.2, so the saved
        // hand is Tree 2 and Snail 1. On Hell nothing is offered and the hand stays empty.
        Assert.Equal(picks, text.Contains("SelectCard: [Tree Lv.2] Snail Lv.2 Pop Lv.1"));
        // The file is read from persistentDataPath and decrypted, so the check covers what was
        // written, not memory.
        var saved = JsonUtility.FromJson<StorySaveData>(CryptManager.Decrypt(File.ReadAllText(Path.Combine(Application.persistentDataPath, Paths.KEY_SAVE_STORY))));
        Assert.Equal(MUSIC_STATE.Clear, saved.musicState);
        Assert.Equal(picks ? "Tree2 Snail1" : "", string.Join(" ", saved.haveCards.OrderBy(c => c.id).Select(c => $"{c.id}{c.level}")));
    }
}

/// <summary>Test helper: what the host prints while frames run.</summary>
sealed class Screen
{
    /// <summary>
    /// Collects everything printed to Console after construction.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public Screen()
    {
        // Replaces the current Console writer, so only the newest Screen receives output.
        Console.SetOut(output);
    }

    /// <summary>Runs frames (the key down every other one) until the text is printed; returns what was printed meanwhile.</summary>
    public string Until(string text, KeyCode key = KeyCode.None)
    {
        // Only text printed after this call counts, so an earlier match cannot end the wait.
        int from = output.GetStringBuilder().Length;
        string Printed() => output.ToString().Substring(from);
        // Runs at most 3600 frames. The key is down on even frames and up on odd ones, so each
        // press is a fresh key-down.
        for (int i = 0; i < 3600 && !Printed().Contains(text); i++)
            Play.Frames(1, i % 2 == 0 ? key : KeyCode.None);
        Assert.Contains(text, Printed());
        return Printed();
    }
}
