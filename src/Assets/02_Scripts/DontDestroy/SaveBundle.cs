using UnityEngine;

public class ClosetBundle : SaveBundle<Closet>
{
    protected override void Load()
    {
        if(value == null)
        {
            base.Load();
        }

        value.Copy(GetValueClass());

        value.RegestedEvent(Save, Load);
    }
}
