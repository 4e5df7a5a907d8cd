/*
 * Runs the card pick after a story win. Start builds one offer per CARD value: the next level of a
 * card already owned, or level 1 of a card not owned, leaving out cards the resource bundle has no
 * entry for. Arrow keys move the highlighted offer and Enter picks it. Picking swaps the owned
 * entry for the new level, removes the offer and redraws. After pickCount picks, or when no offers
 * remain, ShowCards raises onEndSelect and destroys this object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

// 스토리 승리 후 카드 선택: 좌우 화살표로 고르고 Enter로 가져갑니다(가진 카드는 다음 레벨로 바뀝니다).
public class CardSelector : MonoBehaviour
{
    /// <summary>
    /// Number of picks allowed, shared through a static field; at 0, Start ends the selection at
    /// once.
    /// </summary>
    public static int pickCount;
    public static event Action onEndSelect;

    [SerializeField] TMP_Text cardText;

    List<Card> offers;
    int index;
    int picked;

    void Start()
    {
        offers = new List<Card>();
        foreach (CARD id in Enum.GetValues(typeof(CARD)))
        {
            HaveCard have = BundlePackage.storyBundle.GetHaveCard(id);
            // A null card means no card exists at that level, so it is not offered.
            Card card = BundlePackage.resourceBundle.GetCard(id, have == null ? 1 : have.level + 1);
            if (card != null)
                offers.Add(card);
        }

        ShowCards();
    }

    void ShowCards()
    {
        if (picked >= pickCount || offers.Count == 0)
        {
            // Subscribers hear the end before this object is destroyed.
            onEndSelect?.Invoke();
            Destroy(gameObject);
            return;
        }

        // After a pick removes the last offer, index can point past the end; clamping moves it to
        // the new last offer.
        index = Mathf.Clamp(index, 0, offers.Count - 1);
        string[] names = new string[offers.Count];
        for (int i = 0; i < offers.Count; i++)
        {
            string name = $"{offers[i].id} Lv.{offers[i].level}";
            names[i] = i == index ? $"[{name}]" : name;
        }
        cardText.text = string.Join(" ", names);
    }

    void Pick()
    {
        Card card = offers[index];
        HaveCard have = BundlePackage.storyBundle.GetHaveCard(card.id);
        if (have != null)
            BundlePackage.storyBundle.RemoveHaveCard(have);

        BundlePackage.storyBundle.value.haveCards.Add(new HaveCard(card));
        offers.RemoveAt(index);
        picked++;
        ShowCards();
    }

    void Update()
    {
        // The bound checks keep the arrows from moving past either end; Enter always picks the
        // highlighted offer.
        if (Input.GetKeyDown(KeyCode.LeftArrow) && index > 0)
        {
            index--;
            ShowCards();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow) && index < offers.Count - 1)
        {
            index++;
            ShowCards();
        }
        else if (Input.GetKeyDown(KeyCode.Return))
        {
            Pick();
        }
    }
}
