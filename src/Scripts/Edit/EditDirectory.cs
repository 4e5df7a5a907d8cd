/*
 * Keyboard file picker for a music folder. Open lists the .txt names without extension in ordinal
 * order, preselects the default or first name and shows the panel. Update moves the marker,
 * finishes on Enter or on Escape when cancelable, and in Save mode takes typed names. onEnd
 * receives the chosen name, or an empty string on Escape.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using TMPro;

// 곡 폴더의 파일 창: 위/아래 화살표로 고르고 Enter로 이름을 답합니다. (Esc: 빈 이름)
// 저장 창에서는 글자, 숫자, Backspace로 이름을 고칠 수 있습니다.
public class EditDirectory : Singleton<EditDirectory>
{
    public enum TYPE { Save, Load }
    /// <summary>
    /// Each EXTENTION value indexes EXTENTION_NAMES, so the two must stay in step.
    /// </summary>
    public enum EXTENTION { File }

    private static readonly string[] EXTENTION_NAMES = { "txt" };

    [SerializeField] private GameObject panel;
    [SerializeField] private TMP_Text titleText;
    [SerializeField] private TMP_Text listText;
    [SerializeField] private TMP_Text nameText;

    private string submit;
    private string[] files;
    private string fileName;
    private int index;
    private TYPE type;
    private bool isCancelable;
    private Action<string> onEnd;
    /// <summary>
    /// Update skips the frame in which Open ran, so the key that opened the window isn't read
    /// again.
    /// </summary>
    private int openFrame;

    public void Open(string title, string submit, string folder, TYPE type, EXTENTION extention, bool isCancelable, Action<string> onEnd)
    {
        Open(title, submit, folder, null, type, extention, isCancelable, onEnd);
    }

    public void Open(string title, string submit, string folder, string defaultFileName, TYPE type, EXTENTION extention, bool isCancelable, Action<string> onEnd)
    {
        this.submit = submit;
        this.type = type;
        this.isCancelable = isCancelable;
        this.onEnd = onEnd;
        openFrame = Time.frameCount;

        string pattern = Paths.GetMusicFilePath(folder, "*", EXTENTION_NAMES[(int)extention]);
        files = Directory.GetFiles(Path.GetDirectoryName(pattern), Path.GetFileName(pattern))
            .Select(Path.GetFileNameWithoutExtension).OrderBy(file => file, StringComparer.Ordinal).ToArray();
        // A default name is used even if no file has it; with no files and no default the name is
        // empty.
        fileName = defaultFileName ?? files.FirstOrDefault() ?? string.Empty;
        // -1 when the name isn't in the list, so no line gets the > marker.
        index = Array.IndexOf(files, fileName);

        Windows.Show(panel);
        titleText.text = title;
        ShowFiles();
    }

    private void ShowFiles()
    {
        listText.text = string.Join("\n", files.Select((file, i) => (i == index ? "> " : "  ") + file));
        nameText.text = $"{fileName} [{submit}]";
    }

    private void Update()
    {
        if (!panel.activeSelf || openFrame == Time.frameCount)
        {
            return;
        }

        // Up gives -1 and Down gives +1; Up wins if both are pressed.
        int move = Input.GetKeyDown(KeyCode.UpArrow) ? -1 : Input.GetKeyDown(KeyCode.DownArrow) ? 1 : 0;
        bool isSubmit = Input.GetKeyDown(KeyCode.Return);
        // With an empty list, arrow presses fall through to the submit and typing checks.
        if (move != 0 && files.Length > 0)
        {
            // Clamped at both ends: from -1, both Down and Up select index 0.
            index = Mathf.Clamp(index + move, 0, files.Length - 1);
            fileName = files[index];
            ShowFiles();
        }
        else if (isSubmit || (isCancelable && Input.GetKeyDown(KeyCode.Escape)))
        {
            panel.SetActive(false);
            onEnd?.Invoke(isSubmit ? fileName : string.Empty);
        }
        else if (type == TYPE.Save && InputName(fileName) != fileName)
        {
            fileName = InputName(fileName);
            // A typed name that matches a file moves the marker to it; otherwise the marker clears
            // to -1.
            index = Array.IndexOf(files, fileName);
            ShowFiles();
        }
    }

    // 이 프레임에 누른 글자, 숫자를 이름 뒤에 붙이고, Backspace로 마지막 글자를 지웁니다.
    public static string InputName(string name)
    {
        for (KeyCode key = KeyCode.A; key <= KeyCode.Z; key++)
        {
            // Letters come from the lower-cased KeyCode name, so KeyCode.A adds a.
            if (Input.GetKeyDown(key)) name += key.ToString().ToLower();
        }
        for (KeyCode key = KeyCode.Alpha0; key <= KeyCode.Alpha9; key++)
        {
            // Alpha0 to Alpha9 map to '0' to '9' by offset, so Alpha7 adds '7'.
            if (Input.GetKeyDown(key)) name += (char)('0' + (key - KeyCode.Alpha0));
        }
        // Backspace is applied after this frame's characters, so a letter typed in the same frame
        // is the one removed.
        if (Input.GetKeyDown(KeyCode.Backspace) && name.Length > 0) name = name.Substring(0, name.Length - 1);
        return name;
    }
}
