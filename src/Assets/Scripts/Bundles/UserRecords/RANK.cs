public enum RANK
{
    None = -2,
    Mark = -1,
    Noob,
    Gyeruk,
    Pro,
    Gukbap,
    Hacker,
    Kagae,
}
