// PLACEHOLDER: to be written
public class EditDirectory : Singleton<EditDirectory>
{
    public enum TYPE { Save, Load }
    public enum EXTENTION { File }
    public void Open(string title, string submit, string folder, string defaultFileName, TYPE type, EXTENTION extention, bool b, System.Action<string> onEnd) { }
    public void Open(string title, string submit, string folder, TYPE type, EXTENTION extention, bool b, System.Action<string> onEnd) { }
}
