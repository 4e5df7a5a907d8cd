/*
 * Base view of a note. SetNote stores the data, derives the combo count and the position on the
 * 16th grid, and places the rect from lane and head time. The hit methods only change the image:
 * success and end hide it, while a fail and a released long note gray it out. Subclasses override
 * UpdatePosition and the hit feedback.
 */
using UnityEngine;
using UnityEngine.UI;

public class Note : MonoBehaviour
{
    // 라인 하나의 너비, 단노트의 높이
    protected const float LINE_WIDTH = 100f;
    protected const float NOTE_HEIGHT = 30f;

    [SerializeField]
    protected Image noteImage;

    protected bool isEditMode;

    public NoteData data { get; protected set; }
    public NOTE type => data.type;
    public int comboCount { get; protected set; }
    // 16분 음표 격자에서의 위치: 같은 박자의 노트는 같은 값을 가집니다.
    public int noteIndex { get; protected set; }
    public RectTransform rectTransform => (RectTransform)transform;

    public virtual void SetNote(KEY key, NoteData data, bool isEditMode)
    {
        this.data = data;
        this.isEditMode = isEditMode;

        comboCount = data.ComboCount();
        // Head time in 16th units: at 125 ms per 16th, a head at 1010 ms rounds to index 8.
        noteIndex = Mathf.RoundToInt((float)(data.headMilliSec / Music.Instance.notePerMilliSec));
        // Re-enables the image in case a hit hid it before this note object was set up again.
        noteImage.enabled = true;

        UpdatePosition();
    }

    public virtual void UpdatePosition()
    {
        // Lanes are centred on x = 0: index 0 gives -150 and index 3 gives 150.
        float x = LINE_WIDTH * (data.index - 1.5f);
        // The y position grows with time and user speed: 2000 ms at speed 1 is 1000 units.
        float y = (float)(data.headMilliSec / 1000.0 * Music.FIXED_BEAT_HEIGHT * User.Instance.UserSpeed);

        rectTransform.localPosition = new Vector3(x, y, 0f);
        rectTransform.sizeDelta = new Vector2(LINE_WIDTH, NOTE_HEIGHT);
    }

    public virtual void HitSuccess()
    {
        noteImage.enabled = false;
    }

    public virtual void HitFail()
    {
        noteImage.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public virtual void HitEnd()
    {
        noteImage.enabled = false;
    }

    public virtual void OneAwayLongNote()
    {
        noteImage.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }
}
