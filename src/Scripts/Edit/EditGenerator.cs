using UnityEngine;

// 에디터 씬의 시작: 곡 목록에서 고른 곡 폴더의 EditMusicBundle을 만들고 채보의 노트를 편집 모드로 보여줍니다.
// 메뉴(TOP_MENU) 단축키 - File: N 새로 만들기, O 열기, S 저장, A 다른 이름으로 저장 / Edit: I 곡 정보
public class EditGenerator : Generator
{
    public static EditGenerator Instance { get; private set; }

    private EditMusicBundle bundle;

    protected new void Awake()
    {
        Instance = this;
        base.Awake();
    }

    protected override void StartGenerator()
    {
        Fader.Instance.FadeIn();

        MusicBundle selected = user.selectedBundle;
        MusicDB.LoadAudioClip(selected.original.audioUrl, (AudioClip audioClip) =>
        {
            bundle = new EditMusicBundle(selected.folder, selected.rootFileName, selected.info, audioClip);
            bundle.UpdateHidden();

            Singleton<EditInfoUI>.Instance.Setup(bundle);
            SetupGenerator(bundle);
        });
    }

    // 편집 중에는 패턴(미러, 랜덤)을 바꾸지 않고, 변경 여부도 그대로 둡니다.
    public override void SetupGenerator(MusicBundle bundle)
    {
        music.SetupMusic(bundle);
        beatManager.Setup();

        Judgement.Instance.Setup();

        for (int i = 0; i < noteList.Count; i++)
        {
            Destroy(noteList[i].gameObject);
        }

        noteList.Clear();

        foreach (NoteData noteData in bundle.sheet.notes)
        {
            CreateNote(noteData.type == NOTE.Single ? notePrefab : longNotePrefab, noteData, isEditMode: true);
        }

        music.OnStopMusic();
    }

    // 곡 정보(BPM 등)가 바뀐 뒤에 다시 그립니다.
    public void UpdateGenerator()
    {
        SetupGenerator(bundle);
    }

    protected void Update()
    {
        if (bundle == null || Windows.isShowing)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.N)) bundle.CreateNewSheet();
        else if (Input.GetKeyDown(KeyCode.O)) bundle.LoadSheet();
        else if (Input.GetKeyDown(KeyCode.S)) bundle.SaveSheet();
        else if (Input.GetKeyDown(KeyCode.A)) bundle.AnotherSaveSheet();
        else if (Input.GetKeyDown(KeyCode.I)) bundle.ChangeMusicInfo(false);
    }
}
