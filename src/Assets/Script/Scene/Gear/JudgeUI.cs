/*
 * Shows the latest judgement as the enum's name.
 */
using UnityEngine;
using TMPro;

public class JudgeUI : Singleton<JudgeUI>
{
    [SerializeField]
    private TMP_Text judgeText;

    public void OnJudge(Judgement.JUDGE judge)
    {
        judgeText.text = judge.ToString();
    }
}
