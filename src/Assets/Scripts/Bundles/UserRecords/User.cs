/*
 * Holds player play settings in a singleton that reads them from PlayerPrefs on first access. Each
 * setter clamps or rounds the value and writes it straight back. The sync and note offsets are
 * kept as step counts and also converted into static derived values (milliseconds and a note
 * height). Those static values are only set once Instance has been touched.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class User : ScriptableObject
{
    private static User instance;
    static readonly string KEY_USER_SPEED = "USER_SPEED";
    static readonly string KEY_BEAT_SNAP = "BEAT_SNAP";
    static readonly string KEY_SYNC_OFFSET = "SYNC_OFFSET_VALUE";
    static readonly string KEY_NOTE_OFFSET = "NOTE_OFFSET_VALUE";

    private float userSpeed;
    private int beatSnap;
    /// <summary>
    /// Milliseconds per offset step; the ±90 step limit is about ±300 ms (90 × 3.334).
    /// </summary>
    private readonly double OFFSET_MILLISEC = 3.3340000000000005;
    private int syncOffset;
    
    private int noteOffset;
    
    public static readonly float MIN_USER_SPEED = 0.5f;
    public static readonly float MAX_USER_SPEED = 8f;
    /// <summary>
    /// Values pass through the setters, so stored settings are re-clamped and rewritten and the
    /// static derived values are computed. Defaults are speed 3, snap 1 and both offsets 0.
    /// </summary>
    public static User Instance
    {
        get
        {
            if (instance == null)
            {
                instance = ScriptableObject.CreateInstance<User>();
                instance.UserSpeed = PlayerPrefs.GetFloat(KEY_USER_SPEED, 3f);
                instance.BeatSnap = PlayerPrefs.GetInt(KEY_BEAT_SNAP, 1);
                instance.SyncOffset = PlayerPrefs.GetInt(KEY_SYNC_OFFSET, 0);
                instance.NoteOffset = PlayerPrefs.GetInt(KEY_NOTE_OFFSET, 0);
            }
            return instance;
        }
    }

    #region 선택한 음악 데이터
    public MusicBundle selectedBundle;
    #endregion
    #region 스토리모드 선택여부
    public bool isStoryMode;
    #endregion

    public void Check()
    {
    }


    #region 유저 노트 속도
    public float UserSpeed
    {
        get { return this.userSpeed; }
        set
        {
            this.userSpeed = Mathf.Clamp(value, MIN_USER_SPEED, MAX_USER_SPEED);
            // Rounds to one decimal, e.g. 3.26 becomes 32.6, then 33, then 3.3.
            this.userSpeed = (int)Mathf.Round(this.userSpeed * 10) * 0.1f;
            PlayerPrefs.SetFloat(KEY_USER_SPEED, this.userSpeed);
        }
    }
    #endregion
    #region 노트 비트분할방식
    /// <summary>
    /// Stored without any range check.
    /// </summary>
    public int BeatSnap
    {
        get { return this.beatSnap; }
        set
        {
            this.beatSnap = value;
            PlayerPrefs.SetInt(KEY_BEAT_SNAP, value);
        }
    }
    #endregion
    #region 게임 싱크 조절
    public int SyncOffset
    {
        get { return this.syncOffset; }
        set
        {
            // With the value clamped to -90..90, SyncMilliSec = steps × 3.334, e.g. 30 steps gives
            // 100.02 ms.
            this.syncOffset = Mathf.Clamp(value, MIN_SYNC_OFFSET, MAX_SYNC_OFFSET);
            SyncMilliSec = syncOffset * OFFSET_MILLISEC;
            PlayerPrefs.SetInt(KEY_SYNC_OFFSET, syncOffset);
        }
    }
    /// <summary>
    /// Static, yet only an instance's SyncOffset setter updates it.
    /// </summary>
    public static double SyncMilliSec { get; private set; }
    public static readonly int MIN_SYNC_OFFSET = -90;
    public static readonly int MAX_SYNC_OFFSET = 90;
    #endregion
    #region 노트만 조절(mp3약점 보완)
    public int NoteOffset
    {
        get { return this.noteOffset; }
        set
        {
            this.noteOffset = Mathf.Clamp(value, MIN_NOTE_OFFSET, MAX_NOTE_OFFSET);
            // Converts steps to seconds and scales by the negated Music.FIXED_BEAT_HEIGHT, e.g. 30
            // steps gives 0.10002 × -FIXED_BEAT_HEIGHT.
            NoteSyncHeight = (float)(noteOffset * OFFSET_MILLISEC / 1000 * -Music.FIXED_BEAT_HEIGHT);
            PlayerPrefs.SetInt(KEY_NOTE_OFFSET, noteOffset);
        }
    }
    public static float NoteSyncHeight { get; private set; }
    public static readonly int MIN_NOTE_OFFSET = -90;
    public static readonly int MAX_NOTE_OFFSET = 90;
    #endregion
}
