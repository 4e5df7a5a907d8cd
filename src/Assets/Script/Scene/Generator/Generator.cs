/*
 * Abstract base for the scrolling note field. Awake unmutes, clears the pause flag and resets the
 * shared Music; Start binds the audio and video sources, caches components, applies the sync
 * offset and then hands over to the subclass's StartGenerator. SetupGenerator rebuilds every note
 * from a bundle and remaps lanes by the pattern setting. Subclasses scroll the field down with
 * UpdateMove or SetPositionForce, cull off-screen notes with ShowingNote, and call ChangeSpeed to
 * react to the speed keys.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Video;

using Random = UnityEngine.Random;

public abstract class Generator : MonoBehaviour
{
    [Header("Video")]
    [SerializeField]
    private AudioSource musicAudio;
    [SerializeField]
    private VideoPlayer musicVideo;

    [Header("Note")]
    [SerializeField]
    protected Transform noteParent;
    [SerializeField]
    protected Note notePrefab;
    [SerializeField]
    protected LongNote longNotePrefab;

    [Header("Beat")]
    [SerializeField]
    protected RectTransform syncPivot;
    [SerializeField]
    protected BeatBarManager beatManager;
    [SerializeField]
    protected float heightOffset;

    protected List<Note> noteList;

    protected Music music;
    protected User user;

    protected new Transform transform;
    protected RectTransform rect;
    protected bool isLockChangeSpeed;
    protected bool isEditMode;

    /// <summary>
    /// Static, so other classes, such as Judgement's long-note coroutine, can read the pause state
    /// without a reference to the generator.
    /// </summary>
    public static bool isPauseGame { get; protected set; }

    protected abstract void StartGenerator();

    protected void Awake()
    {
        DirectWav.isMute = false;
        isPauseGame = false;

        user = User.Instance;

        music = Music.Instance;
        music.ClearMusic();
    }

    protected void Start()
    {
        music.InitMusic(musicAudio, musicVideo);

        transform = GetComponent<Transform>();
        noteList = new List<Note>();
        rect = GetComponent<RectTransform>();

        // Hides the template itself; CreateNote activates each copy it makes.
        notePrefab.gameObject.SetActive(false);

        OnApplyChangeSync();

        StartGenerator();
    }

    protected void OnDestroy()
    {
        DirectWav.isMute = false;
    }

    public virtual void SetupGenerator(MusicBundle bundle)
    {
        music.SetupMusic(bundle);
        beatManager.Setup();

        Judgement.Instance.Setup();

        // Old notes are destroyed before the rebuild, so calling setup again does not stack a
        // second set.
        for (int i = 0; i < noteList.Count; i++)
        {
            Destroy(noteList[i].gameObject);
        }

        noteList.Clear();

        // Maps each sheet lane to a displayed lane, identity by default.
        int[] randomLine = new int[] { 0, 1, 2, 3 };

        var userRecord = BundlePackage.userRecord;
        var pattern = BundlePackage.closet.pattern;
        // The pattern only applies to music the user record marks as already played; otherwise
        // lanes stay in order.
        if (user.selectedBundle != null && !userRecord.IsPlayMusic(user.selectedBundle.rootFileName))
        {
            pattern = PATTERN.OFF;
        }

        switch (pattern)
        {
            case PATTERN.MIRROR:
                randomLine = new int[] { 3, 2, 1, 0 };
                break;
            case PATTERN.RANDOM:
                Tool.Shuffle(randomLine, 100);
                break;
        }

        for (int i = 0; i < bundle.sheet.notes.Length; i++)
        {
            NoteData noteData = bundle.sheet.notes[i];

            // With MIRROR, lane 0 becomes lane 3 and lane 2 becomes lane 1. The remapped index is
            // what CreateNote receives.
            noteData.index = randomLine[noteData.index];

            CreateNote(noteData.type == NOTE.Single ? notePrefab : longNotePrefab, noteData);
        }

        bundle.sheet.OnEndLoad();
        music.OnStopMusic();
    }

    protected virtual void CreateNote(Note notePrefab, NoteData data, bool isEditMode = false)
    {
        // A note starting before zero is moved to head 0 and its tail is shifted by the same
        // amount, keeping its length. For example, head -200 and tail 300 become head 0 and tail
        // 500.
        if (data.headMilliSec < 0)
        {
            data.tailMilliSec -= data.headMilliSec;
            data.headMilliSec = 0;
        }
        
        Note note = Instantiate(notePrefab, noteParent);
        note.gameObject.SetActive(true);
        note.SetNote(music.sheet.key, data, isEditMode);
        noteList.Add(note);
        // After each insertion the whole list is copied, sorted and re-ordered as siblings, so the
        // hierarchy draw order follows the sort order. Building n notes therefore sorts n times.
        Note[] insertSortResult = noteList.ToArray();
        Sort.QuickSort(insertSortResult);

        foreach (var sortNote in insertSortResult)
        {
            sortNote.transform.SetAsLastSibling();
        }

        noteList = insertSortResult.ToList();
    }

    protected void UpdateMove()
    {
        // Moves the field down by FIXED_BEAT_HEIGHT times the user speed per second of frame time.
        transform.localPosition += Vector3.down * (Music.FIXED_BEAT_HEIGHT * User.Instance.UserSpeed * Time.deltaTime);
        beatManager.OnMove();
    }

    protected void SetPositionForce()
    {
        if (!music.isSetMusic) return;
        int currentSample = music.currentSample;
        // Sets the position from the sample count, treating 44100 samples as one second. For
        // example, sample 88200 puts y at -2 × FIXED_BEAT_HEIGHT × speed.
        transform.localPosition =
            Vector3.down * (float)(Music.FIXED_BEAT_HEIGHT * User.Instance.UserSpeed * (currentSample / 44100.0));
        beatManager.OnMove();
    }

    protected void ShowingNote()
    {
        // The visible window starts at the scrolled distance plus heightOffset and spans 1080
        // units plus the sync pivot's y. A note stays active while any part of its height overlaps
        // that window.
        float generatorPos = -rect.localPosition.y;
        float nowPos = generatorPos + heightOffset;
        float nowEndPos = nowPos + 1080 + syncPivot.localPosition.y;

        foreach (Note note in noteList)
        {
            float notePos = note.rectTransform.localPosition.y;
            float noteEndPos = notePos + note.rectTransform.sizeDelta.y;
            note.gameObject.SetActive(notePos < nowEndPos && noteEndPos > nowPos);
        }
    }

    protected virtual void ChangeSpeed()
    {
        int input = InputChangeSpeed();
        if(input != 0)
        {
            // At either limit the input is ignored, so nothing is recalculated. Otherwise each
            // step moves the speed by 0.1 within MIN and MAX.
            if (input < 0 && User.Instance.UserSpeed == User.MIN_USER_SPEED)
            {
                return;
            }

            if (input > 0 && User.Instance.UserSpeed == User.MAX_USER_SPEED)
            {
                return;
            }

            user.UserSpeed = Mathf.Clamp(user.UserSpeed + 0.1f * input, User.MIN_USER_SPEED, User.MAX_USER_SPEED);
            OnApplyChangeSpeed();
        }
    }

    protected virtual void OnApplyChangeSpeed()
    {
        // Sizes and note positions are recalculated for the new speed first. SetPositionForce and
        // OnApplyChangeSync depend on that speed, so they run after.
        Singleton<GearBase>.Instance.OnSpeed(user.UserSpeed);

        music.CalculateSize();

        foreach (Note note in noteList)
        {
            note.UpdatePosition();
        }

        beatManager.Setup();
        SetPositionForce();
        OnApplyChangeSync();
    }

    protected virtual int InputChangeSpeed()
    {
        // Speed keys do nothing while a window is showing or speed change is locked. Key 1 lowers
        // the speed and key 2 raises it.
        if(Windows.isShowing || isLockChangeSpeed)
        {
            return 0;
        }

        if (Input.GetKeyDown(KeyCode.Alpha1)) return -1;
        if (Input.GetKeyDown(KeyCode.Alpha2)) return 1;
        return 0;
    }

    protected virtual void OnApplyChangeSync()
    {
        // Turns the total sync offset from milliseconds into distance at the current speed, then
        // adds NoteSyncHeight. For example, a total of 100 ms at speed 2 gives 0.2 ×
        // FIXED_BEAT_HEIGHT before that height is added.
        float changePos = (float)((Music.SYNC_MILLISEC + User.SyncMilliSec) / 1000.0 * Music.FIXED_BEAT_HEIGHT * user.UserSpeed);
        syncPivot.localPosition = new Vector3(0, changePos + User.NoteSyncHeight, 0);
    }

    private void Swap<T>(T[] array)
    {
        int a = Random.Range(0, array.Length);
        int b = Random.Range(0, array.Length);
        var temp = array[a];
        array[a] = array[b];
        array[b] = temp;
    }
}
