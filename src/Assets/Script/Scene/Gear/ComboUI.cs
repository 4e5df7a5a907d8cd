/*
 * Writes the combo count and the rate into two texts; the rate gets two decimals and a percent
 * sign, such as 97.35%.
 */
using UnityEngine;
using TMPro;

public class ComboUI : Singleton<ComboUI>
{
    [SerializeField]
    private TMP_Text comboText;
    [SerializeField]
    private TMP_Text rateText;

    public void OnCombo(int combo)
    {
        comboText.text = combo.ToString();
    }

    public void OnRate(float rate)
    {
        rateText.text = rate.ToString("F2") + "%";
    }
}
