/*
 * Bundles a Toggle with its off and on images, so callers can fetch the toggle and swap both
 * sprites in one call.
 */
using UnityEngine;
using UnityEngine.UI;

public class GearButton : MonoBehaviour
{
    [SerializeField]
    private Toggle button;
    [SerializeField]
    private Image off;
    [SerializeField]
    private Image on;

    public Toggle GetButton() => button;

    public void Setup(Sprite offSprite, Sprite onSprite)
    {
        off.sprite = offSprite;
        on.sprite = onSprite;
    }
}
