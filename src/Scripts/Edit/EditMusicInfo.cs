/*
 * Runs the song info popup used for new or existing songs. Show takes a working copy of
 * bundle.info by a JSON round trip, so the fields can be edited while bundle.info stays unchanged.
 * Each later frame of Update first checks Enter or Escape. Otherwise it either moves the row
 * cursor or edits the selected field: text and numbers go through EditDirectory.InputName, and
 * enum fields step with the left and right arrows. Enter is accepted only when the copy passes
 * IsSetInfo; it then replaces bundle.info, and onConfirm hears true for Enter and false for
 * Escape.
 */
using System;
using System.Linq;
using UnityEngine;
using TMPro;

// 곡 정보 창: 위/아래 화살표로 항목을 고르고, 제목과 아티스트는 글자와 숫자, BPM과 길이는 숫자(Backspace로 지움),
// 박자와 분류는 좌/우 화살표로 바꿉니다. Enter 확인(곡 정보에 적용), Esc 취소(그대로)
public class EditMusicInfo : Singleton<EditMusicInfo>
{
    [SerializeField] private GameObject panel;
    [SerializeField] private TMP_Text infoText;

    private EditMusicBundle bundle;
    /// <summary>
    /// Working copy of the song info; it is written to the bundle only on a valid Enter.
    /// </summary>
    private MusicInfo info;
    private bool isNew;
    /// <summary>
    /// Selected row from 0 to 6; it matches the order of rows in ShowInfo and the cases in Update's
    /// switch.
    /// </summary>
    private int index;
    private Action<bool> onConfirm;
    private int openFrame;

    public void Show(bool isNew, EditMusicBundle bundle, Action<bool> onConfirm)
    {
        this.isNew = isNew;
        this.bundle = bundle;
        this.onConfirm = onConfirm;
        // Update skips the frame Show ran in, so the opening key press is not handled as input.
        openFrame = Time.frameCount;
        info = JsonUtility.FromJson<MusicInfo>(JsonUtility.ToJson(bundle.info));
        index = 0;

        Windows.Show(panel);
        ShowInfo();
    }

    private void ShowInfo()
    {
        string[] rows = { $"제목 {info.title}", $"아티스트 {info.artist}", $"BPM {info.bpm}", $"박자 {info.beatMeter}", $"길이 {info.time}초", $"곡 분류 {info.musicCategory}", $"스토리 분류 {info.storyCategory}" };
        string text = $"{(isNew ? "새 곡 정보" : "곡 정보")}\n{string.Join("\n", rows.Select((row, i) => (i == index ? "> " : "  ") + row))}\nEnter: 확인  Esc: 취소";
        // The text is assigned only when it differs from what is already shown.
        if (text != infoText.text)
        {
            infoText.text = text;
        }
    }

    private void Update()
    {
        if (!panel.activeSelf || openFrame == Time.frameCount)
        {
            return;
        }

        // While IsSetInfo is false, Enter neither closes nor confirms the popup.
        bool isConfirm = Input.GetKeyDown(KeyCode.Return) && info.IsSetInfo();
        if (isConfirm || Input.GetKeyDown(KeyCode.Escape))
        {
            if (isConfirm)
            {
                bundle.info = info;
            }
            panel.SetActive(false);
            onConfirm?.Invoke(isConfirm);
            return;
        }

        int move = Input.GetKeyDown(KeyCode.UpArrow) ? -1 : Input.GetKeyDown(KeyCode.DownArrow) ? 1 : 0;
        int change = Input.GetKeyDown(KeyCode.LeftArrow) ? -1 : Input.GetKeyDown(KeyCode.RightArrow) ? 1 : 0;
        // A frame that moves the row cursor edits no field.
        if (move != 0)
        {
            index = Mathf.Clamp(index + move, 0, 6);
        }
        else switch (index)
        {
            case 0: info.title = EditDirectory.InputName(info.title); break;
            case 1: info.artist = EditDirectory.InputName(info.artist); break;
            case 2: info.bpm = InputNumber(info.bpm); break;
            case 3: info.beatMeter = Next(info.beatMeter, change); break;
            case 4: info.time = InputNumber(info.time); break;
            case 5: info.musicCategory = Next(info.musicCategory, change); break;
            case 6: info.storyCategory = Next(info.storyCategory, change); break;
        }
        ShowInfo();
    }

    /// <summary>
    /// The number is edited as text and parsed back. Example: 120 with Backspace becomes "12",
    /// giving 12; "1" with Backspace becomes "", giving 0 because TryParse leaves 0 and the empty
    /// case is accepted. Text that does not parse, such as too many digits, keeps the old value.
    /// </summary>
    private static int InputNumber(int value)
    {
        string text = EditDirectory.InputName(value.ToString());
        return int.TryParse(text, out int number) || text.Length == 0 ? number : value;
    }

    /// <summary>
    /// Steps through the enum's declared values in Enum.GetValues order and stops at the first and
    /// last values. A value that is not declared has IndexOf -1, so it moves to the first value for
    /// change 0 or 1 and also for -1.
    /// </summary>
    private static T Next<T>(T value, int change) where T : Enum
    {
        T[] values = (T[])Enum.GetValues(typeof(T));
        return values[Mathf.Clamp(Array.IndexOf(values, value) + change, 0, values.Length - 1)];
    }
}
