public enum MUSIC_STATE
{
    None,
    Clear,
    Fail,
}
