public enum KEY
{
    Key4,
}
