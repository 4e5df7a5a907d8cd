/*
 * One stat row on the result screen. Setup shows the value and reveals the panel, ShowNew shows
 * the new-record mark, and ShowIncrese writes a colored arrow with the change from the previous
 * best.
 */
using UnityEngine;
using TMPro;

public class ResultScore : MonoBehaviour
{
    [SerializeField] GameObject panel;
    [SerializeField] TMP_Text scoreText;
    [SerializeField] TMP_Text increaseText;
    [SerializeField] GameObject newText;

    /// <summary>
    /// TextMeshPro rich-text color tags with no closing tag, so the color covers the rest of the
    /// string.
    /// </summary>
    const string colorGreen = "<color=#00BFA5>";
    const string colorRed = "<color=#E62828>";
    const string colorGray = "<color=#C3C3C3>";

    protected void Start()
    {
        panel.SetActive(false);
        newText.SetActive(false);
        increaseText.text = string.Empty;
    }

    public virtual void Setup(string score)
    {
        scoreText.text = score;
        panel.SetActive(true);
    }

    public virtual void ShowNew()
    {
        newText.SetActive(true);
    }

    /// <summary>
    /// Green normally means an increase (▲) and red a decrease (▼). isReverse swaps the two colors
    /// for stats where a lower value is better. Equal shows a gray dash, and any other sign leaves
    /// the text unchanged.
    /// </summary>
    public void ShowIncrese(NUMSIGN numSign, string str, bool isReverse = false)
    {
        switch(numSign)
        {
            case NUMSIGN.Plus:
                increaseText.text = (isReverse ? colorRed : colorGreen) + "▲ " + str;
                break;
            case NUMSIGN.Minus:
                increaseText.text = (isReverse ? colorGreen : colorRed) + "▼ " + str;
                break;
            case NUMSIGN.Equal:
                increaseText.text = colorGray + "- " + str;
                break;
        }
    }

}
