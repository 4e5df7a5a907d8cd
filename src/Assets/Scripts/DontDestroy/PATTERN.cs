public enum PATTERN
{
    OFF,
    MIRROR,
    RANDOM,
    /// <summary>
    /// Count sizes the label array, and option cycling stops one below it.
    /// </summary>
    Count,
}
