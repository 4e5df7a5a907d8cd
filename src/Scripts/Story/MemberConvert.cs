/// <summary>
/// Gives a one-letter key for a story category; each listed category has its own letter, and any
/// other value gives 'w'.
/// </summary>
public static class MemberConvert
{
    public static char ToKey(STORY_CATEGORY member)
    {
        switch (member)
        {
            case STORY_CATEGORY.INE: return 'i';
            case STORY_CATEGORY.JINGBURGER: return 'b';
            case STORY_CATEGORY.LILPA: return 'l';
            case STORY_CATEGORY.JURURU: return 'j';
            case STORY_CATEGORY.GOSEGU: return 'g';
            case STORY_CATEGORY.VIICHAN: return 'v';
            case STORY_CATEGORY.ISEDOL: return 's';
            default: return 'w';
        }
    }
}
