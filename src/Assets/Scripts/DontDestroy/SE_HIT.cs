public enum SE_HIT
{
    SNARE,
    CLAP,
    /// <summary>
    /// Closet treats HIHAT as the last value; update those bounds if adding one.
    /// </summary>
    HIHAT,
}
