/*
 * Remembers which tutorials have already been shown, storing a 1 under a PlayerPrefs key
 * "Tutorial_" plus the enum name, and serves this through a lazily created singleton.
 */
using UnityEngine;

public class TutorialData : ScriptableObject
{
    public enum TUTORIAL
    {
        Story,
        Boss,
        Card,
        Normal,
        Fail,
        TimmingEntry,
        TimmingStart,
        TimmingEnd
    }

    private static TutorialData instance;
    /// <summary>
    /// Created on first access with CreateInstance rather than loaded from an asset.
    /// </summary>
    public static TutorialData Instance
    {
        get
        {
            if(instance == null)
            {
                instance = ScriptableObject.CreateInstance<TutorialData>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Answers and marks in one call: the first call for a type returns false and stores 1, and
    /// every later call returns true.
    /// </summary>
    public bool IsTutorial(TUTORIAL type)
    {
        bool existTutorial = PlayerPrefs.GetInt(string.Format("Tutorial_{0}", type), 0) == 1;
        if(!existTutorial)
        {
            PlayerPrefs.SetInt(string.Format("Tutorial_{0}", type), 1);
        }
        return existTutorial;
    }

    /// <summary>
    /// Clears only the TimmingStart flag, so that tutorial shows again while all others stay
    /// marked.
    /// </summary>
    public void ResetTimmingTutorial()
    {
        PlayerPrefs.DeleteKey(string.Format("Tutorial_{0}", TUTORIAL.TimmingStart));
    }
}
