/*
 * Runs the chart editor. Once the selected song's audio has loaded, it wraps the song in an
 * EditMusicBundle and draws every note of its sheet in edit mode. From then on, Update turns key
 * presses into menu commands or sheet changes. Every note change rewrites bundle.sheet.notes, then
 * rebuilds all note objects from that array through SetupGenerator and refreshes EditInfoUI. A
 * millisecond cursor, snapped to the music.notePerMilliSec grid, moves the whole generator object
 * and decides where notes are placed or removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

// 에디터 씬의 시작: 곡 목록에서 고른 곡 폴더의 EditMusicBundle을 만들고 채보의 노트를 편집 모드로 보여줍니다.
// 메뉴(TOP_MENU) 단축키 - File: N 새로 만들기, O 열기, S 저장, A 다른 이름으로 저장 / Edit: I 곡 정보
// 채보 - M 제작자, - = 레벨, [ ] 모드, 위/아래 화살표 커서(16분 음표), 라인 키 노트 놓기/지우기, Shift+라인 키 롱노트
public class EditGenerator : Generator
{
    /// <summary>
    /// Set in Awake, so it is available to other scripts from this object's Awake onward.
    /// </summary>
    public static EditGenerator Instance { get; private set; }

    [SerializeField] private TMP_Text cursorText;

    private EditMusicBundle bundle;
    /// <summary>
    /// Cursor time in milliseconds; MoveCursor keeps it at zero or above and on a multiple of
    /// music.notePerMilliSec.
    /// </summary>
    private double cursorMilliSec;

    /// <summary>
    /// Hides the base Awake with new instead of overriding it, so the base version runs only
    /// through the explicit call below, after Instance is set.
    /// </summary>
    protected new void Awake()
    {
        Instance = this;
        base.Awake();
    }

    protected override void StartGenerator()
    {
        Fader.Instance.FadeIn();

        MusicBundle selected = user.selectedBundle;
        // The bundle is created only inside this callback, and Update returns early while bundle
        // is null, so no edit key works before the audio has loaded.
        MusicDB.LoadAudioClip(selected.original.audioUrl, (AudioClip audioClip) =>
        {
            bundle = new EditMusicBundle(selected.folder, selected.rootFileName, selected.info, audioClip);
            bundle.UpdateHidden();

            Singleton<EditInfoUI>.Instance.Setup(bundle);
            UpdateGenerator();
        });
    }

    // 편집 중에는 패턴(미러, 랜덤)을 바꾸지 않고, 변경 여부도 그대로 둡니다.
    public override void SetupGenerator(MusicBundle bundle)
    {
        music.SetupMusic(bundle);
        beatManager.Setup();

        Judgement.Instance.Setup();

        // Every previous note object is destroyed and the list emptied, so each call redraws the
        // sheet from scratch instead of adding to it.
        for (int i = 0; i < noteList.Count; i++)
        {
            Destroy(noteList[i].gameObject);
        }

        noteList.Clear();

        foreach (NoteData noteData in bundle.sheet.notes)
        {
            // Only NOTE.Single uses the single-note prefab; every other note type gets the
            // long-note prefab.
            CreateNote(noteData.type == NOTE.Single ? notePrefab : longNotePrefab, noteData, isEditMode: true);
        }

        music.OnStopMusic();
    }

    // 곡 정보(BPM 등)가 바뀐 뒤에 다시 그리고, 커서를 새 격자에 맞춥니다.
    public void UpdateGenerator()
    {
        SetupGenerator(bundle);
        MoveCursor(0);
    }

    /// <summary>
    /// Snaps the current cursor to the nearest grid step, then moves by step grid units. Example:
    /// grid 125 and cursor 380 with step 1 gives Round(3.04)+1 = 4, so 500 ms. Math.Round rounds
    /// halves to even, so 2.5 grid units snaps to 2. With step 0, this only re-snaps, which is how
    /// UpdateGenerator realigns the cursor after the grid changes.
    /// </summary>
    private void MoveCursor(int step)
    {
        double grid = music.notePerMilliSec;
        cursorMilliSec = Math.Max(0, (Math.Round(cursorMilliSec / grid) + step) * grid);

        // The generator's own object moves down by the cursor distance: seconds ×
        // FIXED_BEAT_HEIGHT × user.UserSpeed.
        transform.localPosition = Vector3.down * (float)(cursorMilliSec / 1000.0 * Music.FIXED_BEAT_HEIGHT * user.UserSpeed);
        beatManager.OnMove();
        cursorText.text = $"커서 {cursorMilliSec:#,##0.##}ms";
    }

    // 커서에 라인의 노트가 있으면 지우고 없으면 단노트를 놓습니다. 롱노트: 커서 앞의 가장 가까운 노트를 커서까지 늘립니다.
    private void EditNote(int lane, bool isLong)
    {
        // Works on a list copy of the sheet's array and writes a new sorted array back afterwards.
        List<NoteData> notes = bundle.sheet.notes.ToList();
        // Long mode takes the last note on the lane whose head is strictly before the cursor.
        // Because notes are kept sorted by head, this is the nearest earlier note. Single mode
        // matches a note whose head lies within half a grid step of the cursor.
        int index = isLong
            ? notes.FindLastIndex(note => note.index == lane && note.headMilliSec < cursorMilliSec)
            : notes.FindIndex(note => note.index == lane && Math.Abs(note.headMilliSec - cursorMilliSec) < music.notePerMilliSec / 2);

        if (isLong)
        {
            // Shift with no earlier note on that lane does nothing.
            if (index < 0)
            {
                return;
            }

            NoteData note = notes[index];
            // The found note becomes long and ends at the cursor, even if it already had a later
            // tail.
            note.type = NOTE.Long;
            note.tailMilliSec = cursorMilliSec;
            notes[index] = note;
        }
        else if (index >= 0)
        {
            notes.RemoveAt(index);
        }
        else
        {
            notes.Add(new NoteData { type = NOTE.Single, index = lane, headMilliSec = cursorMilliSec, tailMilliSec = cursorMilliSec });
        }

        // Re-sorting by head time keeps the FindLastIndex lookup above pointing at the nearest
        // earlier note on later edits.
        bundle.sheet.notes = notes.OrderBy(note => note.headMilliSec).ToArray();
        SetupGenerator(bundle);
        Singleton<EditInfoUI>.Instance.Setup(bundle);
    }

    protected void Update()
    {
        // Input is ignored until the bundle exists and while Windows reports a popup as showing,
        // such as the maker or song info panels.
        if (bundle == null || Windows.isShowing)
        {
            return;
        }

        MusicSheet sheet = bundle.sheet;
        // The else-if chain handles at most one command per frame. Lane keys are checked only when
        // none of the command keys was pressed that frame.
        if (Input.GetKeyDown(KeyCode.N)) bundle.CreateNewSheet();
        else if (Input.GetKeyDown(KeyCode.O)) bundle.LoadSheet();
        else if (Input.GetKeyDown(KeyCode.S)) bundle.SaveSheet();
        else if (Input.GetKeyDown(KeyCode.A)) bundle.AnotherSaveSheet();
        else if (Input.GetKeyDown(KeyCode.I)) bundle.ChangeMusicInfo(false);
        else if (Input.GetKeyDown(KeyCode.M)) Singleton<EditInfoUI>.Instance.InputMaker();
        else if (Input.GetKeyDown(KeyCode.UpArrow)) MoveCursor(1);
        else if (Input.GetKeyDown(KeyCode.DownArrow)) MoveCursor(-1);
        else if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.Equals))
        {
            // The level never drops below 1 and has no upper bound here.
            sheet.level = Math.Max(1, sheet.level + (Input.GetKeyDown(KeyCode.Minus) ? -1 : 1));
            Singleton<EditInfoUI>.Instance.Setup(bundle);
        }
        else if (Input.GetKeyDown(KeyCode.LeftBracket) || Input.GetKeyDown(KeyCode.RightBracket))
        {
            // The mode steps by one through MODE's numeric values and stays between MODE.Messi and
            // MODE.Minsu.
            sheet.mode = (MODE)Mathf.Clamp((int)sheet.mode + (Input.GetKeyDown(KeyCode.LeftBracket) ? -1 : 1), (int)MODE.Messi, (int)MODE.Minsu);
            Singleton<EditInfoUI>.Instance.Setup(bundle);
        }
        else
        {
            // All four lanes are checked, so several lanes can be edited in the same frame.
            for (int lane = 0; lane < 4; lane++)
            {
                if (Input.GetKeyDown(Setting.Instance.GetKey(sheet.key, lane, true)))
                {
                    // Either Shift key turns the press into a long-note edit.
                    EditNote(lane, Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));
                }
            }
        }
    }
}
