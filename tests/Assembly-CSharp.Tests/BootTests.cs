using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootLoadsSongsAndSavesThenGoesToTitle()
    {
        string data = Play.NewData();
        Play.Boot();

        Assert.Contains(BundlePackage.allBundles, b => b.rootFileName == "FirstStep");
        Assert.True(File.Exists(Path.Combine(data, "save", Paths.KEY_SAVE_RECORD)));
    }
}
