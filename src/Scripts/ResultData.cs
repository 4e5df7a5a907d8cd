/*
 * Asset that carries one play's result to the result screen: rank, judgement counts, rate, score,
 * record flags and the previous best. Init resets these fields. ConvertCompare packs the current
 * values into a CompareScore so they can be subtracted from oldHighScore.
 */
using UnityEngine;

public class ResultData : ScriptableObject
{
    public RANK rank;
    public int maxCombo;
    public NoteScore noteScore;
    public float rate;
    public int score;
    public bool isFullCombo;
    public bool isNewRate;
    public bool isNewScore;
    [Header("Compare Note Score")]
    public CompareScore oldHighScore;

    /// <summary>
    /// Does the same as Init; ResultManager calls it once the results have been displayed.
    /// </summary>
    public void AutoClear()
    {
        Init();
    }

    public void Init()
    {
        rank = RANK.Noob;
        noteScore = new NoteScore();
        rate = 0f;
        score = 0;
        isFullCombo = false;
        isNewRate = false;
        isNewScore = false;
        oldHighScore = new CompareScore();
    }

    public CompareScore ConvertCompare()
    {
        CompareScore compareScore = new CompareScore();
        compareScore.noteScore = noteScore;
        compareScore.rate = rate;
        compareScore.score = score;
        return compareScore;
    }
}
