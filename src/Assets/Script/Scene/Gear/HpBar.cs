/*
 * Shows hp as the image's fill ratio and recolours it by band: a ratio up to 0.3 uses dangerColor,
 * up to 0.7 warningColor, and above that safeColor. For example, 50 of 100 gives 0.5 and
 * warningColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpBar : MonoBehaviour
{
    [SerializeField]
    private Image hpImage;
    [SerializeField]
    private Color safeColor;
    [SerializeField]
    private Color warningColor;
    [SerializeField]
    private Color dangerColor;

    public void UpdateHp(float hp, float maxHp)
    {
        float percent = hp / maxHp;
        hpImage.fillAmount = percent;

        if (percent <= 0.3f)
        {
            hpImage.color = dangerColor;
        }
        else if (percent <= 0.7f)
        {
            hpImage.color = warningColor;
        }
        else
        {
            hpImage.color = safeColor;
        }
    }
}
