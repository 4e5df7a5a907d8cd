/*
 * Shows the edited song and sheet in the editor header, and runs a small popup for typing the
 * sheet's maker. Setup stores the bundle and redraws both texts. OnChangedEditorTitle redraws only
 * the file name and returns while no bundle has been set. InputMaker opens the popup with the
 * current maker. From the next frame, Update feeds keys through EditDirectory.InputName until
 * Enter saves the name or Escape drops it.
 */
using UnityEngine;
using TMPro;

// 에디터 상단: 편집 중인 곡과 채보, 저장하지 않은 변경이 있으면 파일 이름에 * 표시
// 제작자 입력 창: 글자, 숫자, Backspace로 고치고 Enter로 정합니다. (Esc: 취소)
public class EditInfoUI : Singleton<EditInfoUI>
{
    [SerializeField] private TMP_Text titleText;
    [SerializeField] private TMP_Text infoText;
    [SerializeField] private GameObject makerPanel;
    [SerializeField] private TMP_Text makerText;

    private EditMusicBundle bundle;
    private string maker;
    /// <summary>
    /// Frame on which the maker popup opened; Update skips that frame so the key press that opened
    /// it is not treated as typing.
    /// </summary>
    private int openFrame;

    public void Setup(EditMusicBundle bundle)
    {
        this.bundle = bundle;

        MusicSheet sheet = bundle.sheet;
        infoText.text = $"{bundle.info.title} - {bundle.info.artist} (BPM {bundle.info.bpm})\n{sheet.mode} Lv.{sheet.level} / 제작자 {sheet.Maker} / 노트 {sheet.notes.Length}개";
        OnChangedEditorTitle();
    }

    // 채보의 변경 여부가 바뀔 때마다 불립니다. (Setup 전에도)
    public void OnChangedEditorTitle()
    {
        if (bundle == null)
        {
            return;
        }

        // A sheet with no file name yet shows a fixed placeholder title; a trailing * marks
        // unsaved changes.
        string fileName = string.IsNullOrEmpty(bundle.sheet.fileName) ? "새 채보" : bundle.sheet.fileName;
        titleText.text = bundle.sheet.IsChange ? fileName + "*" : fileName;
    }

    public void InputMaker()
    {
        // A null maker starts the popup with empty text.
        maker = bundle.sheet.Maker ?? string.Empty;
        openFrame = Time.frameCount;

        Windows.Show(makerPanel);
        makerText.text = $"제작자: {maker}";
    }

    private void Update()
    {
        if (!makerPanel.activeSelf || openFrame == Time.frameCount)
        {
            return;
        }

        bool isConfirm = Input.GetKeyDown(KeyCode.Return);
        if (isConfirm || Input.GetKeyDown(KeyCode.Escape))
        {
            makerPanel.SetActive(false);
            // Escape only closes the popup; Enter also stores the typed maker and redraws the info
            // line through Setup.
            if (isConfirm)
            {
                bundle.sheet.Maker = maker;
                Setup(bundle);
            }
        }
        else if (EditDirectory.InputName(maker) != maker)
        {
            maker = EditDirectory.InputName(maker);
            makerText.text = $"제작자: {maker}";
        }
    }
}
