/*
 * Tests story mode. Library replaces all bundles with a generated set and starts a new save.
 * MemberStage instead puts the shipped song on a single Hard stage. The tests then run the
 * StoryMain, Game and Ending scenes frame by frame. They check how a new save follows the
 * difficulty, how StoryMain, StoryWin and StoryDefeat set the state, and how StoryMain moves past
 * defeats, clears and the last stage. They also check stage effects during play and pause, and the
 * Story text parser.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoryTests
{
    /// <summary>Boots with a library made here (three songs a member, the third with Minsu; the boss; a Minsu WAKGOOD song) and a new story.</summary>
    static StoryBundle Library(STORY_DIFFICULT difficult)
    {
        Play.NewData();
        Play.Boot();
        // Eighteen songs, three per category 0..5 (i/3), named category plus index 0..2. The level
        // is 12 minus twice the category plus the index, so category 0 gets 12, 13, 14 and
        // category 5 gets 2, 3, 4. Each third song gets a Minsu sheet.
        BundlePackage.allBundles = Enumerable.Range(0, 18).Select(i => Song($"{(STORY_CATEGORY)(i / 3)}{i % 3}", (STORY_CATEGORY)(i / 3), 12 - 2 * (i / 3) + i % 3, i % 3 == 2))
            .Append(Song("Uma legend", STORY_CATEGORY.ISEDOL, 5, true)).Append(Song("Maestro", STORY_CATEGORY.WAKGOOD, 6, true)).ToArray();
        BundlePackage.storyBundle.NewSaveFile(difficult, true);
        User.Instance.isStoryMode = true;
        return BundlePackage.storyBundle;
    }

    static PlayMusicBundle Song(string root, STORY_CATEGORY member, int level, bool minsu)
    {
        // Sheet modes run 0..2, or 0..3 with Minsu, and each sheet adds its mode number to the
        // level: level 6 gives 6, 7, 8 and 9.
        var sheets = Enumerable.Range(0, minsu ? 4 : 3).Select(mode => new MusicSheet(new MusicSheet.SheetData { mode = (MODE)mode, level = level + mode })).ToArray();
        return new PlayMusicBundle("Music/" + root, root, new MusicBundle.MusicPack("", ""), new MusicInfo { title = root, storyCategory = member }, null, "", null, sheets);
    }

    static PlayMusicBundle Find(string root) => BundlePackage.allBundles.First(b => b.rootFileName == root);

    [Fact]
    public void StoryMainTalksShowsTheFlowAndPlaysTheFirstSong()
    {
        var story = Library(STORY_DIFFICULT.Easy);
        var screen = new Screen();
        Play.Scene("StoryMain");
        string text = screen.Until("scene Game", KeyCode.Return);

        foreach (string line in new[] { "Talk: 왁제이맥스 스토리 모드에 온 걸 환영해!", "Talk: 1번째 곡이야. 준비됐어?", "Stage0: START" })
            Assert.Contains(line, text);
        // StoryMain moves a new file from level -1 to 0 and state Main1, and it selects the first
        // ready song of stage 0 on Messi.
        Assert.Equal((0, STORY_STATE.Main1), (story.value.storyLevel, story.value.storyState));
        Assert.Equal((story.value.stages[0].readyList[0], MODE.Messi), (User.Instance.selectedBundle.rootFileName, User.Instance.selectedBundle.mode));
    }

    [Theory]
    [InlineData(STORY_DIFFICULT.Easy, 5, 150, 2)]
    [InlineData(STORY_DIFFICULT.Hell, 1, 50, 0)]
    public void ANewStoryFileFollowsTheDifficulty(STORY_DIFFICULT difficult, int life, int hp, int cards)
    {
        var value = Library(difficult).value;
        var members = value.stages.Take(4).ToArray();

        // Easy gives 5 lives, 150 hp and 2 cards; Hell gives 1 life, 50 hp and none. Both start at
        // storyLevel -1.
        Assert.Equal((life, hp, hp, cards, -1), (value.life, value.hp, value.maxHp, value.haveCards.Count, value.storyLevel));
        Assert.Equal(4, members.Select(s => s.category).Distinct().Count());
        // The four member stages each have their own category, and all three of a stage's songs
        // belong to it.
        Assert.All(members, s => Assert.Equal(new[] { s.category, s.category, s.category }, s.readyList.Select(r => Find(r).info.storyCategory)));
        // On Hell every member stage includes a song played on Minsu. On other difficulties the
        // stages are ordered by the average sheet level of their songs.
        if (difficult == STORY_DIFFICULT.Hell)
            Assert.All(members, s => Assert.Contains(s.readyList, r => Find(r).mode == MODE.Minsu));
        else
            Assert.Equal(members.OrderBy(s => s.readyList.Average(r => Find(r).sheet.level)), members);
        // Stages 4 and 5 each hold one song: the ISEDOL boss and the WAKGOOD stage.
        Assert.Equal((STORY_CATEGORY.ISEDOL, "Uma legend"), (value.stages[4].category, value.stages[4].readyList.Single()));
        Assert.Equal((STORY_CATEGORY.WAKGOOD, "Maestro"), (value.stages[5].category, value.stages[5].readyList.Single()));
    }

    [Fact]
    public void StatesFollowTheWave()
    {
        var story = Library(STORY_DIFFICULT.Normal);
        // At storyLevel 5, each of the three steps sets the third variant of its state.
        story.value.storyLevel = 5;
        foreach (var (step, state) in new (Action, STORY_STATE)[] { (story.StoryMain, STORY_STATE.Main3), (story.StoryWin, STORY_STATE.Win3),
            (story.StoryDefeat, STORY_STATE.Defeat3) })
        {
            step();
            Assert.Equal(state, story.value.storyState);
        }
    }

    [Fact]
    public void StoryMainAfterADefeatTalksAgainAfterAClearSkipsEmptyLevelsAndEndsPastTheLast()
    {
        var story = Library(STORY_DIFFICULT.Easy);
        var screen = new Screen();
        story.value.storyLevel = 0;
        // After a defeat and a failed song, StoryMain speaks the retry line before announcing song
        // 1. Level 0 is kept and musicState goes back to None.
        story.StoryDefeat();
        story.value.musicState = MUSIC_STATE.Fail;
        Play.Scene("StoryMain");
        Assert.Contains("Talk: 아쉽다! 다시 도전해 봐.", screen.Until("Talk: 1번째 곡이야. 준비됐어?", KeyCode.Return));
        screen.Until("scene Game", KeyCode.Return);
        Assert.Equal((0, MUSIC_STATE.None), (story.value.storyLevel, story.value.musicState));

        // After a clear at level 12, the next level StoryMain lands on is 15, the Maestro stage,
        // played on Minsu.
        story.value.storyLevel = 12;
        story.value.musicState = MUSIC_STATE.Clear;
        Play.Scene("StoryMain");
        screen.Until("scene Game", KeyCode.Return);
        Assert.Equal((15, "Maestro", MODE.Minsu), (story.value.storyLevel, User.Instance.selectedBundle.rootFileName, User.Instance.selectedBundle.mode));

        // A clear past the last stage leads to Ending, counts one story clear and leaves story
        // mode.
        story.value.musicState = MUSIC_STATE.Clear;
        Play.Scene("StoryMain");
        Assert.Contains("Talk: 모든 무대를 이겼어. 축하해!", screen.Until("scene Ending", KeyCode.Return));
        Assert.Equal((1, false), (BundlePackage.userRecord.storyClearCount, User.Instance.isStoryMode));
    }

    /// <summary>A story on Hard whose first stage is the member's, on the shipped song; the play scene is next.</summary>
    static StoryBundle MemberStage(STORY_CATEGORY member)
    {
        Play.NewData();
        Play.Boot();
        var story = BundlePackage.storyBundle;
        story.NewSaveFile(STORY_DIFFICULT.Hard, false);
        // The stage list is only this member's stage, so level 0 is the only level.
        story.value.stages = new[] { new Stage(member, new[] { "FirstStep" }) };
        story.value.storyLevel = 0;
        User.Instance.isStoryMode = true;
        User.Instance.selectedBundle = Find("FirstStep");
        return story;
    }

    [Fact]
    public void AJururuStageBlindsFreezesOnPauseAndMissesCostHpDownToTheDefeat()
    {
        var story = MemberStage(STORY_CATEGORY.JURURU);
        // The test starts from 60 hp; after the defeat it expects one life and 80 hp.
        story.value.hp = 60;
        Play.Scene("Game");

        var blind = UnityEngine.Object.FindObjectOfType<JururuBlind>();
        T Field<T>(string name) => Play.Field<T>(blind, name);
        Play.Until(() => Field<GameObject>("panel").activeSelf);
        // Escape pauses the game: the blind animation speed is 0 and the group alpha stays fixed
        // over 30 frames.
        Play.Frames(1, KeyCode.Escape);
        float alpha = Field<CanvasGroup>("group").alpha;
        Play.Frames(30);
        Assert.Equal((0f, alpha), (Field<Animation>("anim")["JururuBlind"].speed, Field<CanvasGroup>("group").alpha));
        Play.Frames(1, KeyCode.Escape);
        Play.Until(() => !Field<GameObject>("panel").activeSelf);

        // With no keys pressed the notes are missed, the song fails and StoryMain loads. One fail
        // is counted on the Messi high score.
        Play.Until(() => Scenes.current == "StoryMain");
        Assert.Equal((STORY_STATE.Defeat1, MUSIC_STATE.Fail, 1, 80), (story.value.storyState, story.value.musicState, story.value.life, story.value.hp));
        Assert.Equal(1, BundlePackage.userRecord.GetHighScore("FirstStep", MODE.Messi, false).failCount);
    }

    [Fact]
    public void ABossStagesJammerComesAtItsAnimationEventAndWaitsWhilePaused()
    {
        MemberStage(STORY_CATEGORY.ISEDOL);
        // Auto mode lets the notes play themselves, so the song reaches the boss skill steps.
        BundlePackage.closet.gameMode = GAMEMODE.AUTO;
        Play.Scene("Game");

        var boss = UnityEngine.Object.FindObjectOfType<BossSkillActive>();
        var jammerVoice = Play.Field<AudioSource>(boss, "jammerVoice");
        Play.Until(() => Play.Field<int>(NoteGenerator.Instance, "skillStep") == 2);
        // After 120 frames with Escape, neither the jammer voice nor the jammer effect has
        // started.
        Play.Frames(120, KeyCode.Escape);
        Assert.False(jammerVoice.isPlaying || Play.Field<ParticleSystem>(boss, "jammerFx").isPlaying);

        Play.Frames(1, KeyCode.Escape);
        // After the next Escape the jammer voice starts within 60 frames with its effect, while
        // the member voice stays silent.
        Play.Until(() => jammerVoice.isPlaying, 60);
        Assert.True(Play.Field<ParticleSystem>(boss, "jammerFx").isPlaying);
        Assert.False(Play.Field<AudioSource>(boss, "memberVoice").isPlaying);
    }

    [Fact]
    public void TheStoryParserSplitsStatesAndNamedRows()
    {
        // A bracketed line switches the state. "name: text" splits at the first colon only, a line
        // without a colon gets an empty name, and blank lines add no row.
        var story = new Story("[Main1]\n아이네: 안녕: 반가워\n\n혼잣말\n[Clear]\n비챤: 끝");

        Assert.Equal(new[] { ("아이네", "안녕: 반가워"), ("", "혼잣말") }, story.storyRows[STORY_STATE.Main1].Select(r => (r.name, r.text)));
        Assert.Equal(("비챤", "끝"), (story.storyRows[STORY_STATE.Clear][0].name, story.storyRows[STORY_STATE.Clear][0].text));
    }
}
