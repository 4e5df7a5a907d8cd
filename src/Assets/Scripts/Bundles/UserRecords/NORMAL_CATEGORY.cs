public enum NORMAL_CATEGORY
{
    All,
}
