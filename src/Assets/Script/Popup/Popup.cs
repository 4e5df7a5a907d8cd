using System;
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
    private bool isOpening;

    public void Show(string text)
    {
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
            panel.SetActive(false);
            onIndex?.Invoke(index);
        }
    }
}
