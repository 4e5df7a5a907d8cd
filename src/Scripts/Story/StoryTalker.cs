/*
 * Shows the current story rows one at a time as name and line. SetupStory must come first: it
 * takes the rows from the story bundle at that moment, stores the end callback and can fade in.
 * StartStory shows row 0, and each Enter in Update shows the next row. After the last row, it
 * stops taking input and either fades out before calling onEnd or calls it directly.
 */
using System;
using UnityEngine;
using TMPro;

// 현재 스토리 상태의 대사를 한 줄씩 보여줍니다(Enter로 넘김).
public class StoryTalker : MonoBehaviour
{
    [SerializeField] TMP_Text nameText;
    [SerializeField] TMP_Text talkText;

    StoryRow[] rows;
    Action onEnd;
    bool isFadeOut;
    /// <summary>
    /// -1 means no talk is running, so Update ignores Enter until StartStory sets it to 0.
    /// </summary>
    int index = -1;

    public void SetupStory(bool isFadeIn, bool isFadeOut, Action onEnd)
    {
        this.isFadeOut = isFadeOut;
        this.onEnd = onEnd;
        rows = BundlePackage.storyBundle.GetStory();

        if (isFadeIn)
        {
            Fader.Instance.FadeIn();
        }
    }

    public void StartStory()
    {
        index = 0;
        ShowRow();
    }

    void ShowRow()
    {
        // An empty row list skips straight to the end handling on StartStory.
        if (index < rows.Length)
        {
            nameText.text = rows[index].name;
            talkText.text = rows[index].text;
            return;
        }

        // Reset before the callback, so a new SetupStory and StartStory started from onEnd are not
        // disturbed.
        index = -1;
        if (isFadeOut)
        {
            Fader.Instance.FadeOut(onEnd);
        }
        else
        {
            onEnd?.Invoke();
        }
    }

    void Update()
    {
        if (index >= 0 && Input.GetKeyDown(KeyCode.Return))
        {
            index++;
            ShowRow();
        }
    }
}
