/*
 * Scrolls the ending credits upward and waits for Enter. It then fades out the picture and the
 * music and loads the Main scene. StartCredit runs the whole sequence. IEFast, started alongside
 * it, runs for the life of the object and sets the shared accel multiplier every frame, which
 * scales the scroll speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndingCredit : MonoBehaviour
{
    [SerializeField] RectTransform textRect;
    [SerializeField] GameObject speedButton;
    [SerializeField] GameObject confirmButton;
    [SerializeField] AudioSource bgmSource;

    private float speed = 80f;
    private float accel = 1f;

    void Start()
    {
        StartCoroutine(StartCredit());
    }

    public IEnumerator StartCredit()
    {
        textRect.localPosition = Vector3.zero;
        // The target y is the text rect's own height, so the scroll ends once the whole block has
        // moved up by that height.
        float destination = textRect.sizeDelta.y;
        speedButton.SetActive(false);
        confirmButton.SetActive(false);

        StartCoroutine(IEFast());

        yield return new WaitForSeconds(1.5f);

        // MoveTowards lands exactly on destination on its last step, so the exact inequality does
        // end the loop.
        while (textRect.localPosition.y != destination)
        {
            Vector3 pos = textRect.localPosition;
            // The step is 80 units per second, or 320 while Escape is held (accel 4). At 60 fps
            // that is about 1.33 or 5.33 units per frame.
            pos.y = Mathf.MoveTowards(pos.y, destination, speed * accel * Time.deltaTime);
            textRect.localPosition = pos;
            yield return null;
        }

        confirmButton.SetActive(true);
        speedButton.SetActive(false);

        while(!Input.GetKeyDown(KeyCode.Return))
        {
            yield return null;
        }

        bool isEndCredit = false;
        Fader.Instance.FadeOut(() =>
        {
            isEndCredit = true;
        });

        float fadeTime = 1f;
        // Volume equals the time left, so it falls linearly from 1 to 0 over one second while the
        // fader runs.
        while((fadeTime -= Time.deltaTime) > 0f)
        {
            bgmSource.volume = fadeTime;
            yield return null;
        }
        bgmSource.volume = 0f;

        // The scene loads only after both the volume ramp and the fader's completion callback are
        // done.
        while (!isEndCredit)
            yield return null;

        SceneManager.LoadScene("Main");
    }

    IEnumerator IEFast()
    {
        yield return new WaitForSeconds(7f);
        speedButton.SetActive(true);
        while(true)
        {
            // Holding Escape gives 4x speed only after the 7-second delay; the speed button is
            // shown at that same moment.
            accel = Input.GetKey(KeyCode.Escape) ? 4f : 1f;
            yield return null;
        }
    }

}
