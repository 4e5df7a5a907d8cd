/// <summary>
/// ChangeOption ignores CIRCLE_NOTE, and GetClosetContent always shows it locked.
/// </summary>
public enum CLOSET_OPTION
{
    MODE,
    PATTERN,
    RATE,
    CIRCLE_NOTE,
    HIT,
    SKIN,
}
