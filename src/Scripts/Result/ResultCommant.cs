/*
 * Shows a fixed comment for a result rank. The rank's numeric value indexes the six lines, so only
 * values 0 to 5 can be shown.
 */
using UnityEngine;
using TMPro;

public class ResultCommant : MonoBehaviour
{
    [SerializeField] TMP_Text commantText;

    readonly string[] commants =
    {
        "조금 더 연습해 볼까요?",
        "아쉽지만 나쁘지 않아요!",
        "프로다운 연주였어요!",
        "든든한 국밥 같은 실력!",
        "혹시 해커 아니신가요?",
        "완벽 그 자체! 리듬의 카게!"
    };

    public void Show(RANK rank)
    {
        commantText.text = commants[(int)rank];
    }
}
