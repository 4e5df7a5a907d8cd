using UnityEngine;

public class UserRecordBundle : SaveBundle<UserRecord>
{
    public UserRecordBundle()
    {
    }
}
