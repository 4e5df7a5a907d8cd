/*
 * Shows a message on the panel and hides it after 1.5 seconds. A new Show cancels the pending
 * hide, so each message gets the full display time.
 */
using System.Collections;
using UnityEngine;
using TMPro;

// 잠깐 보였다가 스스로 사라지는 알림
public class SystemPopup : Singleton<SystemPopup>
{
    [SerializeField] private GameObject panel;
    [SerializeField] private TMP_Text messageText;

    private const float SHOW_TIME = 1.5f;

    public void Show(string text)
    {
        StopAllCoroutines();
        panel.SetActive(true);
        messageText.text = text;
        StartCoroutine(IEHide());
    }

    private IEnumerator IEHide()
    {
        yield return new WaitForSeconds(SHOW_TIME);
        panel.SetActive(false);
    }
}
