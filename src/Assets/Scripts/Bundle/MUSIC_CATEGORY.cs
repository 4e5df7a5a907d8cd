public enum MUSIC_CATEGORY
{
    None,
    ISEDOL,
    INE,
    JINGBURGER,
    LILPA,
    JURURU,
    GOSEGU,
    VIICHAN,
    WAKGOOD,
}
