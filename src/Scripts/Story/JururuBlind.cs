/*
 * Fades a blind panel in and out over one second while its animation plays. StartBlind and
 * EndBlind each start a fade coroutine, and pause events freeze the animation. While
 * Generator.isPauseGame is set the fade timer does not advance, so a fade resumes where it
 * stopped.
 */
using System.Collections;
using UnityEngine;

public class JururuBlind : MonoBehaviour
{
    [SerializeField] Animation anim;
    [SerializeField] CanvasGroup group;
    [SerializeField] GameObject panel;
    

    private void Start()
    {
        NoteGenerator.Instance.onPauseGame += OnPauseGame;
        NoteGenerator.Instance.onUnpauseGame += OnUnpauseGame;
    }

    private void OnPauseGame()
    {
        anim["JururuBlind"].speed = 0f;
    }

    private void OnUnpauseGame()
    {
        anim["JururuBlind"].speed = 1f;
    }

    public void StartBlind()
    {
        StartCoroutine(FadeIn());
    }

    public void EndBlind()
    {
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeIn()
    {
        group.alpha = 0f;

        anim.Play();
        panel.SetActive(true);

        float timer = 0f;
        while(true)
        {
            if(!Generator.isPauseGame)
            {
                // The timer is clamped to fadeTime, so alpha tops out at exactly 1 and the check
                // below ends the loop.
                timer = Mathf.Clamp(timer + Time.deltaTime, 0f, fadeTime);
                group.alpha = timer / fadeTime;
            }

            if(timer >= fadeTime)
            {
                break;
            }
            yield return null;
        }
    }

    IEnumerator FadeOut()
    {
        float timer = fadeTime;
        while(true)
        {
            if(!Generator.isPauseGame)
            {
                // The timer is clamped at 0, so alpha ends at exactly 0 and the check below ends
                // the loop.
                timer = Mathf.Clamp(timer - Time.deltaTime, 0f, fadeTime);
                group.alpha = timer / fadeTime;

            }

            if(timer <= 0f)
            {
                break;
            }
            yield return null;
        }

        // The panel is hidden and the animation stopped only once alpha has reached 0.
        panel.SetActive(false);
        anim.Stop();
    }

    const float fadeTime = 1f;

}
