/*
 * Exposes the gear's buttons and shows the score with group separators, so 12345 becomes 12,345.
 * The speed gets one decimal, as in x2.5.
 */
using UnityEngine;
using TMPro;

public class GearBase : Singleton<GearBase>
{
    [SerializeField]
    private GearButton[] buttons;
    [SerializeField]
    private TMP_Text scoreText;
    [SerializeField]
    private TMP_Text speedText;

    public GearButton[] GetGearButtons() => buttons;

    public void OnScore(int score)
    {
        scoreText.text = score.ToString("#,##0");
    }

    public void OnSpeed(float speed)
    {
        speedText.text = "x" + speed.ToString("0.0");
    }
}
