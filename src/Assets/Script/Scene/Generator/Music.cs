/*
 * Holds the song being played in one lazily created instance. InitMusic binds the AudioSource and
 * VideoPlayer and must come before SetupMusic or any time property. SetupMusic loads a bundle's
 * sheet, clip and video and derives the note timing; play and stop drive both players together.
 * Time is read from the audio's sample position, so it follows the audio rather than the frame
 * clock.
 */
using UnityEngine;
using UnityEngine.Video;

// 재생 중인 곡: 시간은 재생 중인 AudioSource에서 가져옵니다.
public class Music : ScriptableObject
{
    // 배속 1일 때 1초 동안 노트가 움직이는 높이
    public const float FIXED_BEAT_HEIGHT = 500f;
    // 출력 지연 보정 (유저 싱크와 함께 적용)
    public const double SYNC_MILLISEC = 0.0;

    private static Music instance;
    public static Music Instance
    {
        get
        {
            if (instance == null)
            {
                instance = ScriptableObject.CreateInstance<Music>();
            }
            return instance;
        }
    }

    public AudioSource audio { get; private set; }
    private VideoPlayer video;

    public MusicSheet sheet { get; private set; }
    public bool isSetMusic { get; private set; }

    /// <summary> 16분 음표 하나의 길이(밀리초) </summary>
    public double notePerMilliSec { get; private set; }
    /// <summary> 현재 배속에서 한 박자의 높이 </summary>
    public float beatHeight { get; private set; }

    public int currentSample => audio.timeSamples;
    public int maxSample => audio.clip.samples;
    public float maxTime => audio.clip.length;
    public double endMilliSec => maxTime * 1000.0;
    /// <summary>
    /// Samples divided by frequency give seconds; sample 88200 at 44100 Hz is 2000 ms, minus the
    /// fixed and user sync offsets.
    /// </summary>
    public double currentMilliSec => (double)audio.timeSamples / audio.clip.frequency * 1000.0 - (SYNC_MILLISEC + User.SyncMilliSec);

    public void InitMusic(AudioSource audio, VideoPlayer video)
    {
        this.audio = audio;
        this.video = video;
    }

    public void ClearMusic()
    {
        isSetMusic = false;
        sheet = null;
    }

    public void SetupMusic(MusicBundle bundle)
    {
        sheet = bundle.sheet;
        audio.clip = bundle.audioClip;
        audio.timeSamples = 0;
        // A negative hiddenIndex selects the original video; any other value selects that hidden
        // entry's video.
        video.url = bundle.hiddenIndex < 0 ? bundle.original.videoUrl : bundle.hidden[bundle.hiddenIndex].videoUrl;

        // A 16th note is a quarter of a beat, so at 120 BPM it is 60000 / 120 / 4 = 125 ms.
        notePerMilliSec = 60000.0 / bundle.info.bpm / 4;
        CalculateSize();

        isSetMusic = true;
    }

    /// <summary>
    /// Must run again whenever the user speed changes, since beatHeight depends on it.
    /// </summary>
    public void CalculateSize()
    {
        // Height of one beat (four 16ths): at speed 1 and 120 BPM, 500 * 1 * 500 / 1000 gives 250.
        beatHeight = (float)(FIXED_BEAT_HEIGHT * User.Instance.UserSpeed * notePerMilliSec * 4 / 1000.0);
    }

    public void OnPlayMusic()
    {
        audio.Play();
        video.Play();
    }

    public void OnStopMusic()
    {
        audio.Stop();
        video.Stop();
    }
}
