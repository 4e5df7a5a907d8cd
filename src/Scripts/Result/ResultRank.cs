/*
 * Shows the rank badge on the result screen. Show sets the up and down sprites and the label for
 * the given rank, then plays the appear animation. OnEndAppear switches to the Rank_Loop animation
 * and, for the Kagae rank only, also enables and plays the extra effect animation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResultRank : MonoBehaviour
{
    [System.Serializable]
    private struct RankImage
    {
        public RANK rank;
        public Sprite downSprite;
        public Sprite upSprite;
    }

    [SerializeField] Animation anim;
    [SerializeField] Animation kageEffectAnim;
    [SerializeField] CanvasGroup group;
    [SerializeField] Image rankUpImage;
    [SerializeField] Image rankDownImage;
    [SerializeField] TMP_Text rankText;
    /// <summary>
    /// Indexed directly by the RANK value, so the entries must follow the enum's order; the rank
    /// field inside each entry is not read here.
    /// </summary>
    [SerializeField] RankImage[] rankImages;

    /// <summary>
    /// Labels are indexed by the RANK value too, one per rank in enum order.
    /// </summary>
    readonly string[] rankKorea =
    {
        "눕", "계륵", "프로", "국밥", "해커", "리카게"
    };

    /// <summary>
    /// Stored by Show so OnEndAppear knows whether to play the Kagae effect.
    /// </summary>
    RANK rank;

    void Start()
    {
        // Alpha 0 keeps the badge invisible until Show sets it to 1.
        group.alpha = 0f;
        kageEffectAnim.gameObject.SetActive(false);
    }

    public void Show(RANK rank)
    {
        this.rank = rank;

        rankUpImage.sprite = rankImages[(int)rank].upSprite;
        rankDownImage.sprite = rankImages[(int)rank].downSprite;
        rankText.text = rankKorea[(int)rank];
        group.alpha = 1f;
        anim.Play();
    }

    public void OnEndAppear()
    {
        anim.Play("Rank_Loop");

        if (rank == RANK.Kagae)
        {
            kageEffectAnim.gameObject.SetActive(true);
            kageEffectAnim.Play();
        }
    }
}
