public enum NOTE
{
    Single,
    Long,
}
