/*
 * Shows a message window with one to three choices and reports the chosen index. Each Show
 * overload passes its labels to Open, which stores them with the callback, selects the first
 * choice and shows the panel. Update then moves the selection with the arrow keys and, on Enter,
 * starts IEAnswer. IEAnswer closes the panel and invokes the callback with the index.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;

// 메시지 창: 좌우 화살표로 버튼을 고르고 Enter로 답합니다.
public class Popup : Singleton<Popup>
{
    [SerializeField] private GameObject panel;
    [SerializeField] private TMP_Text contentText;
    [SerializeField] private TMP_Text buttonText;

    private string[] buttons;
    private Action<int> onIndex;
    private int index;
    /// <summary>
    /// Makes the first Update after Open ignore input, so a key press from the frame that opened
    /// the window is not read as an answer.
    /// </summary>
    private bool isOpening;

    public void Show(string text)
    {
        // The single-choice form passes no callback; IEAnswer tolerates the null.
        Open(text, new string[] { "확인" }, null);
    }

    public void Show(string text, string yes, string no, Action<int> onIndex)
    {
        Open(text, new string[] { yes, no }, onIndex);
    }

    public void Show(string text, string first, string second, string third, Action<int> onIndex)
    {
        Open(text, new string[] { first, second, third }, onIndex);
    }

    private void Open(string text, string[] buttons, Action<int> onIndex)
    {
        this.buttons = buttons;
        this.onIndex = onIndex;
        index = 0;
        isOpening = true;

        Windows.Show(panel);
        contentText.text = text;
        ShowButtons();
    }

    private void ShowButtons()
    {
        string[] labels = new string[buttons.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            // The selected label is bracketed. For example, labels A and B with index 1 give "A
            // [B]".
            labels[i] = i == index ? $"[{buttons[i]}]" : buttons[i];
        }
        buttonText.text = string.Join(" ", labels);
    }

    private void Update()
    {
        if (!panel.activeSelf || isOpening)
        {
            isOpening = false;
            return;
        }

        // The selection stops at either end and does not wrap around.
        if (Input.GetKeyDown(KeyCode.LeftArrow) && index > 0)
        {
            index--;
            ShowButtons();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow) && index < buttons.Length - 1)
        {
            index++;
            ShowButtons();
        }
        else if (Input.GetKeyDown(KeyCode.Return))
        {
            StartCoroutine(IEAnswer());
        }
    }

    // 이 프레임의 Enter가 창 뒤로 넘어가지 않도록 프레임 끝에 닫습니다.
    private IEnumerator IEAnswer()
    {
        yield return new WaitForEndOfFrame();

        // Closing before the callback means a Show called from the callback is not undone by this
        // SetActive(false).
        panel.SetActive(false);
        onIndex?.Invoke(index);
    }
}
