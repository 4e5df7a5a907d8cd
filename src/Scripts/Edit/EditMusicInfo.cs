// PLACEHOLDER: to be written
public class EditMusicInfo : Singleton<EditMusicInfo>
{
    public void Show(bool isNew, EditMusicBundle bundle, System.Action<bool> onConfirm) { }
}
