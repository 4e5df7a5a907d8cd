/*
 * Plays a skill particle effect and sound. The note generator's pause events freeze the
 * JingburgerSkill animation and pause the effect and sound, then resume them on unpause.
 */
using UnityEngine;

public class BurgerSkill : MonoBehaviour
{
    [SerializeField] ParticleSystem fx;
    [SerializeField] Animation anim;
    [SerializeField] AudioSource audioSource;

    bool isPlayingFx;
    bool isPlayingAudio;

    void Start()
    {
        NoteGenerator.Instance.onPauseGame += OnPauseGame;
        NoteGenerator.Instance.onUnpauseGame += OnUnpauseGame;
    }

    private void OnPauseGame()
    {
        anim["JingburgerSkill"].speed = 0f;
        // Recorded at pause so unpause restarts only what was actually running.
        isPlayingFx = fx.isPlaying;
        isPlayingAudio = audioSource.isPlaying;

        if(isPlayingFx)
            fx.Pause();
        if(isPlayingAudio)
            audioSource.Pause();
    }

    private void OnUnpauseGame()
    {
        anim["JingburgerSkill"].speed = 1f;

        if(isPlayingFx)
            fx.Play();
        if(isPlayingAudio)
            audioSource.Play();
    }

    public void PlayFx()
    {
        fx.gameObject.SetActive(true);
        fx.Play();
    }

    public void PlayAudio()
    {
        audioSource.Play();
        // OnPauseGame overwrites this flag from the source's real state, so it matters only until
        // the next pause.
        isPlayingAudio = true;
    }
}
