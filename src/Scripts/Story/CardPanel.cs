using System.Collections.Generic;
using UnityEngine;
using TMPro;

// 적용 중인 카드 목록
public class CardPanel : MonoBehaviour
{
    [SerializeField] protected TMP_Text cardText;

    public virtual void UpdateCardPanel()
    {
        List<HaveCard> cardList = User.Instance.isStoryMode ? BundlePackage.storyBundle.value.haveCards : BundlePackage.closet.equipCard;
        SetupCardList(cardList, cardList.Count);
    }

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
