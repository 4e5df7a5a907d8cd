/*
 * Fills the result screen's song panel with album art, title, artist and an equip mark, then shows
 * exactly one mode panel. The panel stays hidden from Start until Setup runs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResultMusicInfo : MonoBehaviour
{
    [SerializeField] GameObject panel;
    [SerializeField] Image albumImage;
    [SerializeField] Image equipMarkImage;
    [SerializeField] TMP_Text titleText;
    [SerializeField] TMP_Text artistText;

    [SerializeField] GameObject[] modePanels;

    void Start()
    {
        panel.SetActive(false);
    }

    public void Setup(MusicBundle bundle)
    {
        albumImage.sprite = bundle.album;
        titleText.text = bundle.info.title;
        artistText.text = bundle.info.artist;
        // The equip mark is read from User.Instance.selectedBundle's mode, not from the bundle
        // passed in.
        equipMarkImage.gameObject.SetActive(BundlePackage.closet.IsEquipMode(User.Instance.selectedBundle.sheet.mode));

        panel.SetActive(true);

        // add plus mode panel

        int currentActiveIndex = (int)bundle.sheet.mode + (BundlePackage.closet.gameMode == GAMEMODE.PLUS ? INDEX_MODE : 0);

        // The active index is the sheet mode's enum value, plus INDEX_MODE (4) in PLUS game mode.
        // For example, mode value 2 in PLUS shows panel 6, and every other panel is hidden.
        for (int i = 0; i < modePanels.Length; i++)
        {
            modePanels[i].SetActive(i == currentActiveIndex);
        }
    }

    private const int INDEX_MODE = 4;
}
