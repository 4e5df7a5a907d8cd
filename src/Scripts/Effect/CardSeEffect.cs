/*
 * Plays a sound effect that pauses and resumes with the game. SetSE subscribes to the note
 * generator's pause and unpause events. Update unsubscribes and destroys the object once the
 * source is no longer playing and no pause is holding it.
 */
using UnityEngine;

public class CardSeEffect : SeEffect
{
    bool isPlayingAudio;

    private new void Update()
    {
        // isPlayingAudio stays true while paused, so a paused source, which reports not playing,
        // is not treated as finished and destroyed.
        if(!source.isPlaying && !isPlayingAudio)
        {
            NoteGenerator.Instance.onPauseGame -= OnPauseGame;
            NoteGenerator.Instance.onUnpauseGame -= OnUnpauseGame;
            
            Destroy(gameObject);
        }
    }

    public override void SetSE(AudioClip clip, float volumn)
    {
        base.SetSE(clip, volumn);
        
        NoteGenerator.Instance.onPauseGame += OnPauseGame;
        NoteGenerator.Instance.onUnpauseGame += OnUnpauseGame;
    }

    private void OnPauseGame()
    {
        isPlayingAudio = source.isPlaying;

        if(isPlayingAudio)
            source.Pause();
    }

    private void OnUnpauseGame()
    {
        if(isPlayingAudio)
            source.Play();

        isPlayingAudio = false;
    }
}
