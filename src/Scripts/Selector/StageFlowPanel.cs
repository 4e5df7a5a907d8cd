/*
 * Shows one stage: a member image, a blind overlay and a state label. Setup picks the clear or
 * normal sprite from isDefeat and keeps the clear sprite for later calls. Defeat swaps in that
 * sprite and shows the blind. OnClear swaps the sprite and sets the label instead.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// StageFlower의 스테이지 하나
public class StageFlowPanel : MonoBehaviour
{
    [SerializeField] Image memberImage;
    [SerializeField] GameObject blind;
    [SerializeField] TMP_Text stateText;

    /// <summary>
    /// Stored by Setup; Defeat and OnClear need Setup to have run first.
    /// </summary>
    Sprite clearSprite;

    public void Setup(Sprite normal, Sprite clear, bool isDefeat)
    {
        clearSprite = clear;
        memberImage.sprite = isDefeat ? clear : normal;
        blind.SetActive(isDefeat);
        stateText.text = isDefeat ? "CLEAR" : "READY";
    }

    public void Defeat()
    {
        memberImage.sprite = clearSprite;
        blind.SetActive(true);
    }

    public void SwitchBlind(bool isOn)
    {
        blind.SetActive(isOn);
    }

    public void OnClear()
    {
        memberImage.sprite = clearSprite;
        stateText.text = "CLEAR!";
    }

    public void OnStart()
    {
        stateText.text = "START";
    }
}
