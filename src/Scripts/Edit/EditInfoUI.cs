// PLACEHOLDER: to be written
public class EditInfoUI : Singleton<EditInfoUI>
{
    public void Setup(EditMusicBundle bundle) { }
    public void OnChangedEditorTitle() { }
}
