using System;

[Serializable]
public struct NoteScore
{
    public int highCombo;
    public int hitCount;
    public int perfect;
    public int great;
    public int good;
    public int bad;
    public int miss;
}
