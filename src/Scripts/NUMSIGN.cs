/// <summary>
/// Three-way sign value: plus, minus or equal.
/// </summary>
public enum NUMSIGN
{
    Plus,
    Minus,
    Equal,
}
