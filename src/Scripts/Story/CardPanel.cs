/*
 * Base for panels that list the cards in use. Subclasses redraw through UpdateCardPanel and call
 * SetupCardList. SetupCardList writes the first count cards as "id Lv.level" joined by commas, so
 * count must not exceed the list's size.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

// 적용 중인 카드 목록
public abstract class CardPanel : MonoBehaviour
{
    [SerializeField] protected TMP_Text cardText;

    public abstract void UpdateCardPanel();

    protected void SetupCardList(List<HaveCard> cardList, int count)
    {
        string[] names = new string[count];
        for (int i = 0; i < count; i++)
        {
            names[i] = $"{cardList[i].id} Lv.{cardList[i].level}";
        }
        cardText.text = string.Join(", ", names);
    }
}
