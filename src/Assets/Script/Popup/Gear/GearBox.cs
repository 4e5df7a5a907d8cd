/*
 * Sets up the gear panel once in Awake. OnSetupBGA picks the album sprite, the video surface or
 * neither, using the video setting and the selected bundle's video URL. OnSetupPosition then
 * places every gear content horizontally from the gear position setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class GearBox : MonoBehaviour
{
    [SerializeField]
    private Image backImage;
    [SerializeField]
    private RawImage videoTexture;
    [SerializeField]
    private RectTransform[] gearContents;

    protected void Awake()
    {
        OnSetupBGA();
        OnSetupPosition();
    }

    protected virtual void OnSetupBGA()
    {
        if (!Setting.Instance.IsVideoShowing)
        {
            backImage.enabled = false;
            videoTexture.enabled = false;
        }
        else
        {
            // With video on but no URL, the album sprite stands in for the video. With a URL, only
            // the back image is hidden and videoTexture keeps whatever state it had.
            if (string.IsNullOrEmpty(User.Instance.selectedBundle.original.videoUrl))
            {
                backImage.sprite = User.Instance.selectedBundle.album;
                backImage.enabled = true;
                videoTexture.enabled = false;
            }
            else
            {
                backImage.enabled = false;
            }
        }
    }

    private void OnSetupPosition()
    {
        // Position setting 0 moves each content to x -560 and any other value to x 0, keeping its
        // y and zeroing z.
        bool isMove = Setting.Instance.GearPosition == 0;
        foreach (var content in gearContents)
        {
            content.localPosition = new Vector3(isMove ? -560f : 0f, content.localPosition.y, 0f);
        }
    }
}
