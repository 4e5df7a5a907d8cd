using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests
{
    /// <summary>
    /// Writes one song folder: an encrypted info file and one sheet with no notes, named root + "
    /// Messi".
    /// </summary>
    static void Song(string root, MUSIC_CATEGORY category)
    {
        string folder = Path.Combine(Paths.FOLDER_MUSIC, root);
        Directory.CreateDirectory(Path.Combine(Application.dataPath, folder));
        MusicInfo info = new MusicInfo { title = root, musicCategory = category, bpm = 120 };
        File.WriteAllText(Paths.GetMusicFilePath(folder, root, "info"), CryptManager.Encrypt(JsonUtility.ToJson(info)));
        new MusicSheet(new MusicSheet.SheetData { fileName = root + " Messi", maker = "test", notes = new NoteData[0] }).Save(folder);
    }

    [Fact]
    public void BootLoadsSongsAndSavesThenGoesToTitle()
    {
        string data = Play.NewData();
        Play.Boot();

        Assert.Contains(BundlePackage.allBundles, b => b.rootFileName == "FirstStep");
        foreach (string key in new[] { Paths.KEY_SAVE_RECORD, Paths.KEY_SAVE_CLOSET, Paths.KEY_SAVE_STORY })
        {
            string saved = File.ReadAllText(Path.Combine(data, "save", key));
            // Saves must be encrypted: the file has no raw '{', but it does after Decrypt.
            Assert.DoesNotContain("{", saved);
            Assert.StartsWith("{", CryptManager.Decrypt(saved));
        }
    }

    [Fact]
    public void SavesComeBackOnTheNextRunAndTheClosetsAutoPlayReachesThePlay()
    {
        string data = Play.NewData();
        Play.Boot();
        // Two right steps move MODE from OFF to AUTO, the last reachable value.
        BundlePackage.closet.ChangeOption(CLOSET_OPTION.MODE, false);
        BundlePackage.closet.ChangeOption(CLOSET_OPTION.MODE, false);
        BundlePackage.closet.Save();
        BundlePackage.userRecord.OnPlayTimeRecord(30);

        // A fresh folder resets engine state, then the paths point back at the first run's data so
        // the saves carry over.
        Play.NewData();
        Application.dataPath = data;
        Application.persistentDataPath = Path.Combine(data, "save");
        Play.Boot();
        User.Instance.selectedBundle = BundlePackage.allBundles.First(b => b.rootFileName == "FirstStep");
        Play.Scene("Game");
        Play.Until(() => Scenes.current == "Result");

        Assert.Equal(30, BundlePackage.userRecord.playTime);
        // The perfects come from AUTO play, showing that the closet's mode survived the restart.
        Assert.Equal(10, BundlePackage.resultData.noteScore.perfect);
    }

    [Fact]
    public void OldSaveFolderIsTakenOverThenDeleted()
    {
        string data = Play.NewData();
        string old = Path.Combine(data, Paths.FOLDER_SAVE_DATA);
        Directory.CreateDirectory(old);
        // Written the way SaveBundle reads it: encrypted JSON.
        File.WriteAllText(Path.Combine(old, "UserRecord.wak"), CryptManager.Encrypt(JsonUtility.ToJson(new UserRecord { playTime = 500 })));

        Play.Boot();

        Assert.Equal(500, BundlePackage.userRecord.playTime);
        Assert.False(Directory.Exists(old));
    }

    [Fact]
    public void SongsSortByCategoryThenNameAndBadSheetsAreLeftOut()
    {
        Play.NewData();
        Song("Zeta", MUSIC_CATEGORY.INE);
        Song("Alpha", MUSIC_CATEGORY.WAKGOOD);
        Song("Beta", MUSIC_CATEGORY.INE);
        // An unencrypted file in Beta's folder must not load as a sheet.
        File.WriteAllText(Paths.GetMusicFilePath(Path.Combine(Paths.FOLDER_MUSIC, "Beta"), "Plain", "txt"), "{\"level\":3}");

        Play.Boot();

        // Expected order is by category, then by name within it.
        Assert.Equal(new[] { "Beta", "FirstStep", "Zeta", "Alpha" }, BundlePackage.allBundles.Select(b => b.rootFileName));
        Assert.Single(BundlePackage.allBundles.First(b => b.rootFileName == "Beta").MusicSheets);
    }

    [Fact]
    public void UserSettingsAreClampedAndRounded()
    {
        Play.NewData();
        User user = User.Instance;

        user.UserSpeed = 20f;
        Assert.Equal(User.MAX_USER_SPEED, user.UserSpeed);
        // Setters clamp out-of-range values, and 2.04 rounds to 2.0.
        user.UserSpeed = 2.04f;
        Assert.Equal(2.0f, user.UserSpeed, 3);
        user.SyncOffset = -500;
        Assert.Equal(User.MIN_SYNC_OFFSET, user.SyncOffset);
        user.NoteOffset = 500;
        Assert.Equal(User.MAX_NOTE_OFFSET, user.NoteOffset);
    }

    [Fact]
    public void QuitAddsThePlayTime()
    {
        Play.NewData();
        Play.Boot();
        long before = BundlePackage.userRecord.playTime;
        // Waits over a second so the recorded time can grow.
        System.Threading.Thread.Sleep(1100);

        Engine.Quit();

        Assert.True(BundlePackage.userRecord.playTime > before);
    }
}
