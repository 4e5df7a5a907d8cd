/*
 * Holds song metadata and a shared base for two kinds of bundle. A play bundle carries every
 * difficulty sheet of a song and lets the player step between their modes. An edit bundle holds
 * the single sheet being authored and runs its save and load through popups and directory dialogs.
 * In the base, UpdateHidden sets hiddenIndex to choose the original or a hidden audio variant, and
 * LoadAudioClip reads that index, so UpdateHidden has to run first. Sheet saves in the edit bundle
 * share the maker and note checks, and each success refreshes the editor info UI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[Serializable]
public class MusicInfo
{
    public string title;
    public string artist;

    public MUSIC_CATEGORY musicCategory;
    public STORY_CATEGORY storyCategory;
    public int bpm;
    public BEAT_METER beatMeter;

    public string url;
    public string version;
    public int time;


    /// <summary>
    /// The defaults leave bpm at 0 and title empty, so a fresh instance reports false from
    /// IsSetInfo until both are filled in.
    /// </summary>
    public MusicInfo()
    {
        title = string.Empty;
        artist = string.Empty;
        musicCategory = MUSIC_CATEGORY.INE;
        storyCategory = STORY_CATEGORY.DontShow;
        bpm = 0;
        beatMeter = BEAT_METER.BEAT4;
    }

    /// <summary>
    /// Both a non-empty title and a positive bpm are required; a titled song with bpm 0 still
    /// counts as unset.
    /// </summary>
    public bool IsSetInfo()
    {
        return !string.IsNullOrEmpty(title) && bpm > 0;
    }
}

[Serializable]
public abstract class MusicBundle
{
    public class MusicPack
    {
        public string videoUrl;
        public string audioUrl;

        public MusicPack(string videoUrl, string audioUrl)
		{
            this.videoUrl = videoUrl;
            this.audioUrl = audioUrl;
        }
    }

    public string folder; //music, story, edit
    public string rootFileName;

    public MusicInfo info;

    public AudioClip audioClip;
    public string previewUrl;
    public MusicPack original;
    public MusicPack[] hidden;
    public Sprite album;

    /// <summary>
    /// -1 selects the original pack and any other value indexes hidden. A new instance starts at 0,
    /// which points at hidden[0], so UpdateHidden must run before LoadAudioClip.
    /// </summary>
    public int hiddenIndex;

    public MusicSheet sheet;


    /// <summary>
    /// Reads through the current sheet, so it throws while sheet is still null.
    /// </summary>
    public MODE mode => sheet.mode;

    protected MusicBundle(string folder, string rootFileName, MusicPack original, MusicInfo info)
    {
        this.folder = folder;
        this.rootFileName = rootFileName;
        this.original = original;
        this.info = info;
    }
    protected MusicBundle(string folder, string rootFileName, MusicPack original, MusicInfo info, MusicPack[] hidden, string previewUrl, Sprite album) : this(folder, rootFileName, original, info)
    {
        this.hidden = hidden;
        this.previewUrl = previewUrl;
        this.album = album;
    }

    /// <summary>
    /// Always resets to the original first, so a variant chosen on an earlier call never carries
    /// over.
    /// </summary>
    public void UpdateHidden()
    {
        hiddenIndex = -1;

        if (hidden != null)
        {
            // The record id is the root name followed by the last hidden index; with rootFileName
            // "song" and three hidden packs it is "song2".
            string id = rootFileName + (hidden.Length - 1);
            bool isHiddenForce = BundlePackage.userRecord.IsPlayHiddenForce(id);
            if (isHiddenForce)
            {
                hiddenIndex = hidden.Length - 1;
                return;
            }

            //랜덤 확률(10% * 곡 개수만큼 확률을 낮추었기에 약 30% 정도 될 것으로 예상됨)
            bool isDecision = false;

            // 4월 1일 만우절용 하드코딩
            DateTime time = DateTime.Now;
            // Two independent draws from 0–9 match in 10 of the 100 possible pairs, so a hidden
            // variant is chosen about one time in ten.
            isDecision = UnityEngine.Random.Range(0, 10) == UnityEngine.Random.Range(0, 10);
            // On one fixed calendar day the roll is forced to succeed regardless of the random
            // result.
            if (time.Month == 4 && time.Day == 1)
            {
                isDecision = true;
            }

            if (isDecision)
            {
                // The upper bound of the int overload of Random.Range is exclusive, so every
                // hidden pack from 0 to Length-1 is equally likely.
                hiddenIndex = UnityEngine.Random.Range(0, hidden.Length);
            }
        }
    }

    /// <summary>
    /// The clip arrives asynchronously; audioClip is only set, and the callback only fires, once
    /// MusicDB hands the loaded clip back.
    /// </summary>
    public void LoadAudioClip(Action callback)
    {
        MusicDB.LoadAudioClip(hiddenIndex < 0 ? original.audioUrl : hidden[hiddenIndex].audioUrl, (AudioClip audioClip) =>
        {
            this.audioClip = audioClip;

            callback?.Invoke();
        });
    }
}

[Serializable]
public class PlayMusicBundle : MusicBundle
{
    [SerializeField] MusicSheet[] sheets;
    [SerializeField] MODE[] activeModes;

    /// <summary>
    /// Each access builds a new copy of the array, so callers cannot alter activeModes through it.
    /// </summary>
    public MODE[] ActiveModes
    {
        get
        {
            List<MODE> modes = new List<MODE>();
            for(int i = 0; i < activeModes.Length; i++)
            {
                modes.Add(activeModes[i]);
            }

            return modes.ToArray();
        }
    }

    public MusicSheet[] MusicSheets => sheets;

    public PlayMusicBundle(string folder, string rootFileName, MusicPack original, MusicInfo info, MusicPack[] hidden, string previewUrl, Sprite album, MusicSheet[] sheets) : base(folder, rootFileName, original, info, hidden, previewUrl, album)
	{
        this.sheets = sheets;
        // activeModes keeps the same order as sheets, so an index found in ActiveModes is also the
        // index of the matching sheet; ChangeMode depends on this.
        this.activeModes = sheets.Select(sheet => { return sheet.mode; }).ToArray();
        // The first sheet is selected by default; an empty sheets array throws here.
        this.sheet = sheets[0];
    }

    public bool IsContains(MODE mode)
    {
        return ActiveModes.Contains(mode);
    }

    public bool ChangeMode(bool isLeft)
    {
        int currentIndex = Array.IndexOf(ActiveModes, sheet.mode);
        // The step is clamped to the ends, so there is no wrap-around. With three modes and index
        // 0, a left step clamps -1 back to 0 and the method returns false.
        int newIndex = Mathf.Clamp(currentIndex + (isLeft ? -1 : 1), 0, ActiveModes.Length - 1);
        sheet = sheets[newIndex];

        return currentIndex != newIndex;
    }

    public bool ChangeMode(MODE mode)
    {
        if (ActiveModes.Contains(mode))
        {
            // Looks up the same position in sheets because both arrays share one order.
            int newIndex = Array.IndexOf(ActiveModes, mode);
            sheet = sheets[newIndex];

            return true;
        }

        return false;
    }
}

public class EditMusicBundle : MusicBundle
{
    /// <summary>
    /// The original pack gets empty URLs because the audio clip is supplied directly instead of
    /// being loaded.
    /// </summary>
    public EditMusicBundle(string folder, string rootFileName, MusicInfo info, AudioClip audioClip) : base(folder, rootFileName, new MusicPack(string.Empty, string.Empty), info)
    {
        this.audioClip = audioClip;

        sheet = new MusicSheet();
    }


    /// <summary>
    /// Overwrites the info file with encrypted, pretty-printed JSON of the current metadata.
    /// </summary>
    private void SaveMusicInfo()
    {
        using (StreamWriter writer = new StreamWriter(Paths.GetMusicFilePath(folder, rootFileName, "info"), false))
        {
            string json = JsonUtility.ToJson(info, true);
            json = CryptManager.Encrypt(json);

            writer.Write(json);
        }
    }



    public void CreateNewSheet()
    {
        // With unsaved changes the user chooses: 0 saves first and continues only if the save
        // succeeds, 1 discards the changes, and any other answer cancels.
        if (sheet.IsChange)
        {
            Singleton<Popup>.Instance.Show("새로 만들기\n변경 내용을 저장하시겠습니까?", "저장", "저장 안 함", "취소", index =>
            {
                switch(index)
                {
                    case 0:
                        SaveSheet((bool isSave) =>
                        {
                            if(isSave) CreateNewSheetHandler();
                        });
                        return;
                    case 1: CreateNewSheetHandler(); return;
                }
            });
        }
        else
        {
            CreateNewSheetHandler();
        }
    }
    void CreateNewSheetHandler()
    {
        // The sheet is reset before the info UI and the generator are rebuilt, so both read the
        // empty note list.
        sheet.NewSheet();
        Singleton<EditInfoUI>.Instance.Setup(this);
        EditGenerator.Instance.SetupGenerator(this);
        Singleton<SystemPopup>.Instance.Show("파일을 새로 만들었습니다.");
    }

    public void ChangeMusicInfo(bool isNew, Action onEnd = null)
    {
        Singleton<EditMusicInfo>.Instance.Show(isNew, this, (bool isConfirm) =>
        {
            // The metadata is written only on confirm. When editing an existing song, the
            // generator and info UI are refreshed at once; a new song skips the refresh.
            if (isConfirm)
            {
                SaveMusicInfo();

                if (!isNew) //편집 시에는 실시간으로 변경해야함
                {
                    EditGenerator.Instance.UpdateGenerator();
                    Singleton<EditInfoUI>.Instance.Setup(this);
                    Singleton<SystemPopup>.Instance.Show("기본 정보를 성공적으로 변경했습니다.");
                }
            }

            // Runs whether the dialog was confirmed or cancelled.
            onEnd?.Invoke();
        });
    }

    public void SaveSheet(Action<bool> onEndSave = null)
    {
        if(string.IsNullOrEmpty(sheet.Maker))
        {
            Singleton<Popup>.Instance.Show("저장 실패\n제작자 이름이 비었습니다.");
            onEndSave?.Invoke(false);
            return;
        }

        if(sheet.notes.Length == 0)
        {
            Singleton<Popup>.Instance.Show("저장 실패\n노트 정보가 없습니다.");
            onEndSave?.Invoke(false);
            return;
        }

        // A sheet without a file name has never been saved, so it goes through the save-as dialog,
        // which repeats the same checks.
        if (string.IsNullOrEmpty(sheet.fileName)) AnotherSaveSheet(onEndSave);
        else
        {
            sheet.Save(folder);
            Singleton<EditInfoUI>.Instance.Setup(this);
            Singleton<SystemPopup>.Instance.Show("파일 저장 완료");
            onEndSave?.Invoke(true);
        }
    }

    public void AnotherSaveSheet(Action<bool> onEndSave = null)
    {
        if (string.IsNullOrEmpty(sheet.Maker))
        {
            Singleton<Popup>.Instance.Show("저장 실패\n제작자 이름이 비었습니다.");
            onEndSave?.Invoke(false);
            return;
        }

        if (sheet.notes.Length == 0)
        {
            Singleton<Popup>.Instance.Show("저장 실패\n노트 정보가 없습니다.");
            onEndSave?.Invoke(false);
            return;
        }

        // Suggests the root name and the current mode as the file name, for example "song Messi".
        string defaultFileName = $"{rootFileName} {sheet.mode}";
        Singleton<EditDirectory>.Instance.Open("다른 이름으로 저장", "저장", folder, defaultFileName, EditDirectory.TYPE.Save, EditDirectory.EXTENTION.File, true, (string fileName) =>
        {
            // An empty name means the dialog was dismissed, and the caller is told that nothing
            // was saved.
            if (string.IsNullOrEmpty(fileName))
            {
                onEndSave?.Invoke(false);
                return;
            }

            // The name has to be set before Save, because Save builds its path from the sheet's
            // stored file name.
            sheet.ChangeFileName(fileName);
            sheet.Save(folder);
            Singleton<EditInfoUI>.Instance.Setup(this);
            Singleton<SystemPopup>.Instance.Show("파일 저장 완료");
            onEndSave?.Invoke(true);
        });
    }

    public void LoadSheet(Action<bool> onLoad = null)
    {
        // Uses the same three-way prompt as CreateNewSheet before replacing unsaved work with a
        // file from disk.
        if(sheet.IsChange)
        {
            Singleton<Popup>.Instance.Show("파일 열기\n변경 내용을 저장하시겠습니까?", "저장", "저장 안 함", "취소", index =>
            {
                switch (index)
                {
                    case 0:
                        SaveSheet((bool isSave) => { if(isSave) LoadSheetHandler(onLoad); });
                        return;
                    case 1: LoadSheetHandler(onLoad); return;
                }
            });
        }
        else
        {
            LoadSheetHandler(onLoad);
        }
    }
    void LoadSheetHandler(Action<bool> onLoad = null)
    {
        Singleton<EditDirectory>.Instance.Open("불러오기", "열기", folder, EditDirectory.TYPE.Load, EditDirectory.EXTENTION.File, true, (string fileName) =>
        {
            if (string.IsNullOrEmpty(fileName))
            {
                onLoad?.Invoke(false);
                return;
            }

            // On failure MusicSheet.Load restores the previous data itself, so only the callback
            // is needed here.
            if (sheet.Load(folder, fileName))
            {
                Singleton<SystemPopup>.Instance.Show("파일 열기 완료");
                Singleton<EditInfoUI>.Instance.Setup(this);
                EditGenerator.Instance.SetupGenerator(this);
                onLoad?.Invoke(true);
            }
            else
            {
                onLoad?.Invoke(false);
            }
        });
    }
}
