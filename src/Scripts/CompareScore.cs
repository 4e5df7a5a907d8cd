/*
 * Serializable score snapshot. The minus operator subtracts each counter, the rate and the score
 * field by field, giving the change from b to a; for example, 900000 minus 850000 gives a score of
 * 50000.
 */
using System;

[Serializable]
public class CompareScore
{
    public NoteScore noteScore;
    public float rate;
    public int score;

    /// <summary>
    /// A negative field means a was lower than b.
    /// </summary>
    public static CompareScore operator -(CompareScore a, CompareScore b)
    {
        CompareScore result = new CompareScore();
        result.noteScore.highCombo = a.noteScore.highCombo - b.noteScore.highCombo;
        result.noteScore.hitCount = a.noteScore.hitCount - b.noteScore.hitCount;
        result.noteScore.perfect = a.noteScore.perfect - b.noteScore.perfect;
        result.noteScore.great = a.noteScore.great - b.noteScore.great;
        result.noteScore.good = a.noteScore.good - b.noteScore.good;
        result.noteScore.bad = a.noteScore.bad - b.noteScore.bad;
        result.noteScore.miss = a.noteScore.miss - b.noteScore.miss;
        result.rate = a.rate - b.rate;
        result.score = a.score - b.score;
        return result;
    }
}
