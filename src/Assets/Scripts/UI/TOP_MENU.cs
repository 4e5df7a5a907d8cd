/// <summary>
/// Defines two named values, File and Edit, with implicit underlying integers 0 and 1.
/// </summary>
public enum TOP_MENU
{
    File,
    Edit
}
