/*
 * Tests the records and closet state that the game keeps between plays. Every test first resets
 * data with Play.NewData, and three of them also call Play.Boot, because they work on the shared
 * static BundlePackage objects. The random-song picker runs through BundlePackage.userRecord on
 * bundles made by the Bundle helper. Hidden songs and score history go through PlayMusicBundle and
 * HighScoreData. Closet choices pass through a Save and Load round trip, and lane keys and
 * tutorial flags are read back from PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RecordsTests
{
    /// <summary>
    /// Builds a bundle with one Messi sheet at the given level. The root name is also its title and
    /// wav name, so a test can tell picks apart by rootFileName; hidden packs are passed through as
    /// given.
    /// </summary>
    static PlayMusicBundle Bundle(string root, int level, MusicBundle.MusicPack[] hidden = null)
    {
        var pack = new MusicBundle.MusicPack(string.Empty, root + ".wav");
        var sheet = new MusicSheet(new MusicSheet.SheetData { mode = MODE.Messi, level = level, notes = new NoteData[0] });
        return new PlayMusicBundle("Music/" + root, root, pack, new MusicInfo { title = root, bpm = 120 }, hidden, string.Empty, null, new[] { sheet });
    }

    [Fact]
    public void RandomSongStaysInTheLevelRangeAndAvoidsRecentOnesUnlessItIsTheOnlyOne()
    {
        Play.NewData();
        Play.Boot();
        // With the range 5..8, only A (level 6) and B (level 7) qualify; Low (2) and High (12)
        // must not be picked.
        BundlePackage.allBundles = new[] { Bundle("Low", 2), Bundle("A", 6), Bundle("B", 7), Bundle("High", 12) };
        BundlePackage.closet.randomLevelMin = 5;
        BundlePackage.closet.randomLevelMax = 8;

        string first = BundlePackage.userRecord.GetRandomMusic().rootFileName;
        string second = BundlePackage.userRecord.GetRandomMusic().rootFileName;
        string third = BundlePackage.userRecord.GetRandomMusic().rootFileName;

        // Sorting makes the check ignore the order of the picks while still requiring two
        // different songs.
        Assert.Equal(new[] { "A", "B" }, new[] { first, second }.OrderBy(n => n));
        Assert.Equal(first, third); // 모두 플레이하면 마지막 곡만 남기고 다시 섞음

        // With the range 12..15, High is the only song that qualifies.
        BundlePackage.closet.randomLevelMin = 12;
        BundlePackage.closet.randomLevelMax = 15;
        Assert.Equal("High", BundlePackage.userRecord.GetRandomMusic().rootFileName);
        Assert.Equal("High", BundlePackage.userRecord.GetRandomMusic().rootFileName); // 곡이 하나뿐이면 그 곡을 다시 고름
    }

    [Fact]
    public void AHiddenSongIsForcedTheFirstTimeOnlyAndLastTenPlaysAreKept()
    {
        Play.NewData();
        Play.Boot();
        var bundle = Bundle("Secret", 3, new[] { new MusicBundle.MusicPack("", "h0.wav"), new MusicBundle.MusicPack("", "h1.wav") });

        // With two hidden packs, UpdateHidden picks index 1. After that, the root name plus that
        // index, "Secret1", is no longer reported as forced.
        bundle.UpdateHidden();
        Assert.Equal(1, bundle.hiddenIndex);
        Assert.False(BundlePackage.userRecord.IsPlayHiddenForce("Secret1"));

        var high = new HighScoreData("Secret", MODE.Messi, false);
        // Eleven results with scores 1..11 are recorded, and beforeList keeps only the last ten,
        // so score 1 drops out and 2..11 stay in order.
        for (int score = 1; score <= 11; score++)
        {
            high.OnRecord(new ResultData { score = score });
        }
        Assert.Equal(Enumerable.Range(2, 10), high.beforeList.Select(r => r.score));
    }

    [Fact]
    public void ClosetOptionsStopAtTheirBoundsAndItemsCardsAndEquipsComeBackFromTheSave()
    {
        Play.NewData();
        Play.Boot();
        Closet closet = BundlePackage.closet;

        // The MODE option starts at the end where a true step fails. Two false steps succeed and a
        // third fails, so three positions are reachable from there.
        Assert.False(closet.ChangeOption(CLOSET_OPTION.MODE, true));
        Assert.True(closet.ChangeOption(CLOSET_OPTION.MODE, false) && closet.ChangeOption(CLOSET_OPTION.MODE, false));
        Assert.False(closet.ChangeOption(CLOSET_OPTION.MODE, false));
        Assert.Equal("오토", closet.GetClosetContent(CLOSET_OPTION.MODE, out bool left, out bool right));
        Assert.True(left && !right);

        // Skin, purchase, equipped card and applied mode are saved. The skin change and unequip
        // that follow Save only change memory, so Load must bring back the saved state.
        closet.ChangeSkin(CLOSET_OPTION.SKIN, false);
        Assert.False(closet.IsBuyCurrentSkin());
        closet.BuyItem(closet.skinType);
        Assert.True(closet.EquipSkin(CLOSET_OPTION.SKIN));
        closet.EquipCard(BundlePackage.resourceBundle.GetCard(CARD.Tree, 2));
        closet.SwitchApplyMode((int)MODE.Angel);
        closet.Save();
        closet.ChangeSkin(CLOSET_OPTION.SKIN, false);
        closet.UnEquipCard(BundlePackage.resourceBundle.GetCard(CARD.Tree, 2));

        closet.Load();
        closet.OnOpen();
        Assert.Equal((SKIN_MEMBER.INE, true), (closet.skinType, closet.IsBuyCurrentSkin()));
        Assert.True(closet.IsEquipMode(MODE.Angel) && !closet.IsEquipMode(MODE.Messi));
        Assert.Equal(2, closet.GetHaveCard(CARD.Tree).level);
    }

    [Fact]
    public void LaneKeysAndTutorialFlagsAreKeptInPlayerPrefs()
    {
        Play.NewData();
        // After NewData the four-lane main keys are D, F, J, K. A value written under
        // "KEY_Key4_0_MAIN" is read back by GetKey straight away.
        Assert.Equal(new[] { KeyCode.D, KeyCode.F, KeyCode.J, KeyCode.K }, Enumerable.Range(0, 4).Select(i => Setting.Instance.GetKey(KEY.Key4, i, true)));
        PlayerPrefs.SetInt("KEY_Key4_0_MAIN", (int)KeyCode.S);
        Assert.Equal(KeyCode.S, Setting.Instance.GetKey(KEY.Key4, 0, true));

        // IsTutorial returns false on the first call and true on the next, so the query itself
        // records the flag.
        Assert.False(TutorialData.Instance.IsTutorial(TutorialData.TUTORIAL.Story));
        Assert.True(TutorialData.Instance.IsTutorial(TutorialData.TUTORIAL.Story));
    }
}
