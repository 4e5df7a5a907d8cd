public enum STORY_DIFFICULT
{
    Easy,
    Normal,
    Hard,
    Hell,
}
