public enum SKIN_MEMBER
{
    DEFAULT,
    INE,
    JINGBURGER,
    LILPA,
    JURURU,
    GOSEGU,
    VIICHAN,
    /// <summary>
    /// Closet cycles only up to WAKGOOD; keep it last or update those checks.
    /// </summary>
    WAKGOOD,
}
