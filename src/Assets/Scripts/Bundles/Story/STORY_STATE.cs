public enum STORY_STATE
{
    Invite,
    Main1,
    Main2,
    Main3,
    Win1,
    Win2,
    Win3,
    Defeat1,
    Defeat2,
    Defeat3,
    Clear,
}
