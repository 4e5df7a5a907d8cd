/*
 * Builds the card panel from a copy of the story's owned cards. When none are owned it passes a
 * single level-1 Pop card with a count of 1, so the panel always gets at least one card.
 */
using System.Collections.Generic;
using UnityEngine;

public class BurgerCardPanel : CardPanel
{
    public override void UpdateCardPanel()
    {
        List<HaveCard> cardList = new List<HaveCard>();
        for (int i = 0; i < BundlePackage.storyBundle.value.haveCards.Count; i++)
        {
            cardList.Add(BundlePackage.storyBundle.value.haveCards[i]);
        }

        int count = cardList.Count;
        if (count <= 0)
        {
            count = 1;
            cardList.Add(new HaveCard(BundlePackage.resourceBundle.GetCard(CARD.Pop, 1)));
        }

        SetupCardList(cardList, count);
    }
}
