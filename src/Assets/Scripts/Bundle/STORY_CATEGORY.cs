public enum STORY_CATEGORY
{
    DontShow = -1,
    INE,
    JINGBURGER,
    LILPA,
    JURURU,
    GOSEGU,
    VIICHAN,
    ISEDOL,
    WAKGOOD,
}
