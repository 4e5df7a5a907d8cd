/*
 * Builds the pool for random song selection from the play bundles. A bundle whose music category
 * is None is skipped. Every other bundle is reduced to its root file name plus the modes of its
 * sheets whose level falls in the inclusive range. Bundles left with no matching mode are dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class RandomMusicBundle
{
    public string rootFileName;
    public MODE[] mode;

    public RandomMusicBundle(string rootFileName, MODE[] mode)
    {
        this.rootFileName = rootFileName;
        this.mode = mode;
    }
}

public static class BundleHandler
{
    public static List<RandomMusicBundle> Extract(PlayMusicBundle[] allBundles, int minLevel, int maxLevel)
    {
        List<RandomMusicBundle> result = new List<RandomMusicBundle>();
        foreach (PlayMusicBundle bundle in allBundles)
        {
            if(bundle.info.musicCategory == MUSIC_CATEGORY.None)
            {
                continue;
            }

            List<MODE> modes = new List<MODE>();
            foreach (MusicSheet sheet in bundle.MusicSheets)
            {
                // Both bounds are inclusive, so with min 1 and max 15 a sheet at level 1 and a
                // sheet at level 15 both count.
                if (minLevel <= sheet.level && sheet.level <= maxLevel)
                {
                    modes.Add(sheet.mode);
                }
            }

            if (modes.Count > 0)
            {
                result.Add(new RandomMusicBundle(bundle.rootFileName, modes.ToArray()));
            }
        }
        
        return result;
    }
}
