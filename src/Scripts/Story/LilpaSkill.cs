/*
 * Runs a skill that swaps the song for white noise. StartLilpa starts three particle systems and
 * the noise, then crossfades the music down. EndLilpa crossfades back. Each fade sets
 * DirectWav.isMute, drives Music.Instance's audio volume, holds while Generator.isPauseGame is
 * set, and takes 0.5 seconds of unpaused time. Pause events pause and later resume whichever
 * particle systems and noise were playing.
 */
using System.Collections;
using UnityEngine;

public class LilpaSkill : MonoBehaviour
{
    [SerializeField] AudioSource whiteNoice;
    [SerializeField] ParticleSystem lilpaFx;
    [SerializeField] ParticleSystem bloodLeftFx;
    [SerializeField] ParticleSystem bloodRightFx;

    /// <summary>
    /// Cached from Music.Instance by StartLilpa and EndLilpa, the only places that start the fades
    /// that use it.
    /// </summary>
    Music music;

    bool isPlayingLilpaFx;
    bool isPlayingBloodLeft;
    bool isPlayingBloodRight;
    bool isPlayingAudio;

    const float fundamentalFadeTime = 0.5f;
    const float noiceMaxVolumn = 0.5f;
    const float skillDuration = 2f;

    void Start()
    {
        NoteGenerator.Instance.onPauseGame += OnPauseGame;
        NoteGenerator.Instance.onUnpauseGame += OnUnpauseGame;
    }

    private void OnPauseGame()
    {
        isPlayingLilpaFx = lilpaFx.isPlaying;
        if(isPlayingLilpaFx)
            lilpaFx.Pause();

        isPlayingBloodLeft = bloodLeftFx.isPlaying;
        if(isPlayingBloodLeft)
            bloodLeftFx.Pause();
        
        isPlayingBloodRight = bloodRightFx.isPlaying;
        if(isPlayingBloodRight)
            bloodRightFx.Pause();

        isPlayingAudio = whiteNoice.isPlaying;
        if(isPlayingAudio)
            whiteNoice.Pause();
    }

    private void OnUnpauseGame()
    {
        if(isPlayingLilpaFx)
            lilpaFx.Play();
        if(isPlayingBloodLeft)
            bloodLeftFx.Play();
        if(isPlayingBloodRight)
            bloodRightFx.Play();

        if(isPlayingAudio)
            whiteNoice.Play();
    }

    public void StartLilpa()
    {
        music = Music.Instance;

        lilpaFx.gameObject.SetActive(true);
        lilpaFx.Play();

        bloodLeftFx.gameObject.SetActive(true);
        bloodLeftFx.Play();

        bloodRightFx.gameObject.SetActive(true);
        bloodRightFx.Play();

        whiteNoice.Play();

        StartCoroutine(FadeOut());
    }

    public void EndLilpa()
    {
        music = Music.Instance;
        StartCoroutine(FadeIn());
    }

    IEnumerator FadeIn()
    {
        // The mute flag is cleared as soon as the fade back to the music begins.
        DirectWav.isMute = false;

        float fadeTime = 0f;
        while (fadeTime < fundamentalFadeTime)
        {
            if(!Generator.isPauseGame)
            {
                fadeTime = Mathf.Clamp(fadeTime + Time.deltaTime, 0f, fundamentalFadeTime);
                // Noise falls from 0.5 to 0 while the music rises from 0 to 1. At 0.25 seconds in,
                // noise is 0.25 and music is 0.5.
                whiteNoice.volume = ((fundamentalFadeTime - fadeTime) / fundamentalFadeTime) * noiceMaxVolumn;
                music.audio.volume = fadeTime / fundamentalFadeTime;
            }
            
            yield return null;
        }
    }

    IEnumerator FadeOut()
    {
        // The mute flag is set as soon as the fade to noise begins.
        DirectWav.isMute = true;

        float fadeTime = fundamentalFadeTime;
        while (fadeTime > 0f)
        {
            if(!Generator.isPauseGame)
            {
                // Counts down from 0.5; the value never rises, so only the 0 bound of the clamp
                // matters.
                fadeTime = Mathf.Clamp(fadeTime - Time.deltaTime, 0f, skillDuration);
                // Mirror of FadeIn: with 0.1 seconds left, noise is 0.4 and music is 0.2.
                whiteNoice.volume = ((fundamentalFadeTime - fadeTime) / fundamentalFadeTime) * noiceMaxVolumn;
                music.audio.volume = fadeTime / fundamentalFadeTime;
            }
            
            yield return null;
        }
    }
}
