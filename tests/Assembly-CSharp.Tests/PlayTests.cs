using System;
using System.Linq;
using UnityEngine;
using Xunit;
using JUDGE = Judgement.JUDGE;

public class PlayTests
{
    /// <summary>
    /// Indexed by a note's lane index, so lane 0 is D. These are the same four keys Setting reports
    /// as the Key4 defaults.
    /// </summary>
    static readonly KeyCode[] lanes = { KeyCode.D, KeyCode.F, KeyCode.J, KeyCode.K };

    // Boots, picks the shipped song and opens the play scene until its music starts.
    static void StartSong(GAMEMODE mode)
    {
        Play.NewData();
        Play.Boot();
        BundlePackage.closet.gameMode = mode;
        var bundle = BundlePackage.allBundles.First(b => b.rootFileName == "FirstStep");
        bundle.ChangeMode(MODE.Messi);
        User.Instance.selectedBundle = bundle;
        Play.Scene("Game");
        Play.Until(() => Music.Instance.isSetMusic && Music.Instance.audio.isPlaying);
    }

    // Frame k after the music starts hears k/60 s; the lane keys go down at the note heads and stay
    // held up to holdUntil(note) for long notes, until the result scene loads.
    static void PressNotes(Func<NoteData, double> holdUntil)
    {
        var notes = User.Instance.selectedBundle.sheet.notes;
        for (int k = 1; Scenes.current == "Game"; k++)
        {
            // Frame k is heard at k·1000/60 ms, so frame 60 is at 1000 ms. Frames are about 16.67
            // ms apart.
            double ms = k * 1000.0 / 60;
            // The under-8 ms window presses a head on at most one frame. A note stays down only
            // while head < ms <= holdUntil(note), so a holdUntil of 0 never holds.
            Engine.SetKeys(notes.Where(n => Math.Abs(n.headMilliSec - ms) < 8 || (n.headMilliSec < ms && ms <= holdUntil(n)))
                .Select(n => lanes[n.index]).ToArray());
            Engine.Frame();
            // 3600 frames is 60 s of song. A play that never reaches the result scene fails here
            // rather than looping forever.
            Assert.True(k < 3600, "no result");
        }
    }

    [Fact]
    public void KeysOnTheNotesPlayTheSongToTheResultAndRecordIt()
    {
        StartSong(GAMEMODE.OFF);
        // Holding 17 ms past the tail keeps the key down through the first frame at or after the
        // tail.
        PressNotes(n => n.tailMilliSec + 17);

        Assert.Equal("Result", Scenes.current);
        var high = BundlePackage.userRecord.GetHighScore("FirstStep", MODE.Messi, false);
        Assert.Equal(350000, high.score);
        Assert.Equal(RANK.Kagae, high.rank);
        Assert.True(high.isFullCombo);
        Assert.Equal(1, high.clearCount);
    }

    [Fact]
    public void RecordCountsComboRateScoreRankAndFullCombo()
    {
        var result = ScriptableObject.CreateInstance<ResultData>();
        var record = new Judgement.Record(JUDGE.Miss, 4, 5);
        foreach (var judge in new[] { JUDGE.Perfect, JUDGE.Great, JUDGE.Miss, JUDGE.Bad })
        {
            record.AddJudge(judge, judge);
        }
        // At this point the record holds four judged notes: one each of Perfect, Great, Miss and
        // Bad.
        record.AddJudge(JUDGE.Perfect, JUDGE.None); // 롱노트 틱: 콤보만 오릅니다

        Assert.Equal(2, record.Combo);
        Assert.Equal(45f, record.Rate);
        // The score is the rate share of 350000: 350000 × 0.45 = 157500. A full-rate play gets
        // 350000 whatever the note count.
        Assert.Equal(157500, record.Score);
        record.SetupResult(result);
        Assert.Equal(RANK.Noob, result.rank);
        Assert.False(result.isFullCombo);
        Assert.Equal(2, result.noteScore.highCombo);
        Assert.Equal(4, result.noteScore.hitCount);

        var perfect = new Judgement.Record(JUDGE.Miss, 2, 2);
        perfect.AddJudge(JUDGE.Perfect, JUDGE.Perfect);
        perfect.AddJudge(JUDGE.Perfect, JUDGE.Perfect);
        perfect.SetupResult(result);
        Assert.Equal(350000, result.score);
        Assert.Equal(RANK.Kagae, result.rank);
        Assert.True(result.isFullCombo);
    }

    [Fact]
    public void JudgeWindowsFollowTheClosetsGameMode()
    {
        StartSong(GAMEMODE.OFF);
        // PLUS narrows the OFF window by 25.005 ms and MINUS widens it by the same amount: 66.68 −
        // 25.005 = 41.675 and 66.68 + 25.005 = 91.685.
        foreach (var (mode, perfectMilliSec) in new[] { (GAMEMODE.OFF, 66.68), (GAMEMODE.PLUS, 41.675), (GAMEMODE.MINUS, 91.685) })
        {
            BundlePackage.closet.gameMode = mode;
            Judgement.Instance.Setup();
            Assert.Equal(perfectMilliSec, Judgement.Instance.GetPerfectJudgeMilliSec(), 3);
        }
    }

    [Fact]
    public void LongNoteCountsItsTicksWhileHeldAndMissesWhenLetGoEarly()
    {
        StartSong(GAMEMODE.OFF);
        // Long notes are let go 600 ms after the head, before their tail. Every other note returns
        // 0, so it is only tapped at its head.
        PressNotes(n => n.type == NOTE.Long ? n.headMilliSec + 600 : 0);

        var score = BundlePackage.resultData.noteScore;
        Assert.Equal(9, score.perfect); // 단노트 7개 + 머리 + 틱 하나
        Assert.Equal(1, score.miss);
        Assert.Equal(6, score.highCombo);
    }

    [Fact]
    public void OnRecordKeepsTheBestAndMarksOnlyNewRecords()
    {
        Play.NewData();
        Play.Boot();
        User.Instance.selectedBundle = BundlePackage.allBundles[0];
        var record = BundlePackage.userRecord;
        var result = BundlePackage.resultData;

        result.rank = RANK.Pro; result.rate = 90f; result.score = 300000;
        // The first record is new in every field, so it returns true and sets both new flags.
        Assert.True(record.OnRecord(result, false));
        Assert.True(result.isNewScore && result.isNewRate);

        result.AutoClear();
        result.rank = RANK.Noob; result.rate = 50f; result.score = 100000; result.isFullCombo = true;
        // A worse score still counts as a record, because full combo is new. The score and rate
        // flags stay off, and oldHighScore keeps the previous best.
        Assert.True(record.OnRecord(result, false));
        Assert.False(result.isNewScore || result.isNewRate);
        Assert.Equal(300000, result.oldHighScore.score);

        result.isFullCombo = false;
        // Nothing beats the stored best, so it returns false.
        Assert.False(record.OnRecord(result, false));
        var high = record.GetHighScore(User.Instance.selectedBundle.rootFileName, User.Instance.selectedBundle.mode, false);
        // Each field keeps its own best: rank, rate and score come from the first play and full
        // combo from the second. All three plays are counted.
        Assert.Equal((RANK.Pro, 90f, 300000, true, 3, 3), (high.rank, high.rate, high.score, high.isFullCombo, high.clearCount, high.beforeList.Count));
        // The other flag value keeps a separate high score, and it was never played.
        Assert.Equal(RANK.None, record.GetHighScore(User.Instance.selectedBundle.rootFileName, User.Instance.selectedBundle.mode, true).rank);
    }
}
