public enum GAMEMODE
{
    OFF,
    PLUS,
    AUTO,
    Count,
    /// <summary>
    /// Placed after Count, so option cycling and display never reach it.
    /// </summary>
    MINUS,
}
