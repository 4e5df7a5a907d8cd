/*
 * Hands each judge line the button at the same index. The buttons array needs at least as many
 * entries as judgeLines.
 */
using UnityEngine;

public class GearBack : MonoBehaviour
{
    [SerializeField]
    private JudgeLine[] judgeLines;

    public JudgeLine[] GetJudgeLines() => judgeLines;

    public void SetupButtons(GearButton[] buttons)
    {
        for (int i = 0; i < judgeLines.Length; i++)
        {
            judgeLines[i].SetButton(buttons[i].GetButton());
        }
    }
}
