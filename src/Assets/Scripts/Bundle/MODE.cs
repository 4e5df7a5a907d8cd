public enum MODE
{
    None = -1,
    Messi,
    Angel,
    Wakgood,
    Minsu,
    Count,
}
