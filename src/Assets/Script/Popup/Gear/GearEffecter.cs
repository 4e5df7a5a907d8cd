/*
 * Drives the gear's effects during and after play. Start writes the song title with its sheet
 * mode, adding "+" in PLUS game mode, sizes the blind to fit, and hides both result animations.
 * OnFullCombo, OnNewScore and GearShake play animations and sounds when called. OnGameOver starts
 * a coroutine that fades the canvas group and the bgm volume to zero over 2.5 seconds, then stops
 * the shared music.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

using Random = UnityEngine.Random;

public class GearEffecter : Singleton<GearEffecter>
{
    [SerializeField]
    private TMP_Text musicNameText;

    [SerializeField]
    private TMP_Text fullComboText;

    [SerializeField]
    private RectTransform musicNameBlind;

    [SerializeField]
    private Animation shakeAnim;

    [SerializeField]
    private Animation fullComboAnim;

    [SerializeField]
    private Animation newRecordAnim;

    [SerializeField]
    private AudioClip fullComboClip;

    [Header("Game Over")]
    [SerializeField]
    private AudioSource bgm;

    [SerializeField]
    private CanvasGroup group;

    private void Start()
    {
        MusicBundle bundle = User.Instance.selectedBundle;

        string mode = $"{bundle.sheet.mode}{(BundlePackage.closet.gameMode == GAMEMODE.PLUS ? "+" : string.Empty)}";
        musicNameText.text = $"{bundle.info.title} ({mode})";

        // The blind is 30 units wider than the text's preferred width and keeps its height, so it
        // tracks the title length.
        musicNameBlind.sizeDelta = new Vector2(musicNameText.preferredWidth + 30f, musicNameBlind.sizeDelta.y);

        fullComboAnim.gameObject.SetActive(false);
        newRecordAnim.gameObject.SetActive(false);
    }

    public void OnFullCombo()
    {
        // Counts as a perfect play only when the Perfect count equals the combo total, e.g.
        // maxCombo 500 with 500 perfects; otherwise it shows FULL COMBO.
        bool isPerfect = BundlePackage.resultData.maxCombo == BundlePackage.resultData.noteScore.perfect;
        fullComboAnim.gameObject.SetActive(true);
        fullComboText.text = isPerfect ? "PERFECT\nPLAY" : "FULL\nCOMBO";
        shakeAnim.Play();
        fullComboAnim.Play();
        // The voice comes from the gear bundle of the current skin type, picking its perfect-play
        // or full-combo clip.
        var data = BundlePackage.resourceBundle.GetGearBundle(BundlePackage.closet.skinType);
        var audio = data.audio;

        AudioManager.Instance.PlayVoice(isPerfect ? audio.perfectPlay : audio.fullCombo);
        AudioManager.Instance.PlaySe(fullComboClip, 0.7f, false);
    }

    public void OnNewScore()
    {
        newRecordAnim.gameObject.SetActive(true);
        newRecordAnim.Play();
    }

    public void OnGameOver()
    {
        StartCoroutine(IEGameOver());
    }

    public void GearShake()
    {
        shakeAnim.Play();
    }

    private IEnumerator IEGameOver()
    {
        float maxTime = 2.5f;
        float time = maxTime;
        while (true)
        {
            // Time counts down from 2.5 and alpha and volume follow time/2.5; e.g. after 1 second
            // both are 0.6. The clamp keeps time from going below zero, so the last frame sets
            // both to exactly 0 before the loop breaks and the music stops.
            time = Mathf.Clamp(time - Time.deltaTime, 0f, maxTime);
            float percent = time / maxTime;
            group.alpha = percent;
            bgm.volume = percent;

            if (time <= 0f)
            {
                break;
            }
            yield return null;
        }

        Music.Instance.OnStopMusic();
    }
}
