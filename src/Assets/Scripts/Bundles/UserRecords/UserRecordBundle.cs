/// <summary>
/// Connects UserRecord to the generic SaveBundle loading and saving.
/// </summary>
public class UserRecordBundle : SaveBundle<UserRecord>
{
}
