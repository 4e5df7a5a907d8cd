/*
 * Stores the player's closet state: play options, hit sound and skin, the random level range,
 * equipped cards with a per-mode apply flag, and the ids of owned items. The hit sound and skin
 * each have two values: hitType and skinType are what the closet currently previews, while
 * equipHitType and equipSkinType are what is committed. OnOpen and OnClose copy the committed
 * values back, and EquipSkin commits the preview. Save and Load only call the delegates given to
 * RegestedEvent, so that method must run before either is used.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Closet : IBundle
{
    public GAMEMODE gameMode;
    public PATTERN pattern;
    public bool isShowRate;
    public bool isCircleNote;
    public SE_HIT hitType;
    public SKIN_MEMBER skinType;

    /// <summary>
    /// The committed choices; they stay serialized fields so the saved file keeps them while the
    /// public preview values change freely.
    /// </summary>
    [SerializeField] SE_HIT equipHitType;
    [SerializeField] SKIN_MEMBER equipSkinType;

    // 레벨 랜덤 Min
    public int randomLevelMin;
    // 레벨 랜덤 Max
    public int randomLevelMax;

    //장착한 카드 리스트
    public List<HaveCard> equipCard;
    //각 모드마다 개별적으로 카드를 적용했는지 체크하는 배열
    public bool[] isApplyCardModes;

    //구매한 아이템 FileName
    public List<string> lordetraItemList;

    System.Action onSave;
    System.Action onLoad;

    const string ID_HIT = "hit_";
    const string ID_SKIN = "skin_";


    public Closet()
    {
        Reset();
    }

    public bool isPlusMode => gameMode == GAMEMODE.PLUS;
    public bool IsEquipMode(MODE mode)
    {
        // Card effects apply to a mode only when that mode is switched on and at least one card is
        // equipped.
        return isApplyCardModes[(int)mode] && equipCard.Count > 0;
    }

    public void RegestedEvent(System.Action onSave, System.Action onLoad)
    {
        this.onSave = onSave;
        this.onLoad = onLoad;
    }

    //복사
    public void Copy(Closet copy)
    {
        gameMode = copy.gameMode;
        pattern = copy.pattern;
        isShowRate = copy.isShowRate;
        isCircleNote = copy.isCircleNote;
        hitType = copy.hitType;
        skinType = copy.skinType;

        equipHitType = copy.equipHitType;
        equipSkinType = copy.equipSkinType;

        randomLevelMin = copy.randomLevelMin;
        randomLevelMax = copy.randomLevelMax;

        // equipCard gets a new list, but lordetraItemList further down takes the same list
        // instance as the source closet.
        equipCard = new List<HaveCard>(copy.equipCard);

        isApplyCardModes = new bool[(int)MODE.Count];

        // isApplyCardModes is rebuilt at full MODE.Count length before copying, so the array is
        // sized correctly even after loading a save.
        for(MODE i = MODE.Messi; i < MODE.Count; i++)
        {
            isApplyCardModes[(int)i] = copy.isApplyCardModes[(int)i];
        }

        lordetraItemList = copy.lordetraItemList;
    }

    public void Reset()
    {
        // 플레이 옵션 초기화
        gameMode = GAMEMODE.OFF;
        pattern = PATTERN.OFF;
        isShowRate = true;
        isCircleNote = false;
        hitType = SE_HIT.SNARE;
        skinType = SKIN_MEMBER.DEFAULT;

        // Preview and committed values start equal, so opening the closet right after a reset
        // shows the defaults as equipped.
        equipHitType = hitType;
        equipSkinType = skinType;

        // 레벨 랜덤 Min
        randomLevelMin = 1;
        // 레벨 랜덤 Max
        randomLevelMax = 15;

        //장착한 카드 리스트
        equipCard = new List<HaveCard>();
        //각 모드마다 개별적으로 카드를 적용했는지 체크하는 배열
        isApplyCardModes = new bool[(int)MODE.Count];
        for(MODE i = MODE.Messi; i < MODE.Count; i++)
        {
            isApplyCardModes[(int)i] = false;
        }

        //구매한 아이템
        lordetraItemList = new List<string>();

        // The default hit sound and skin are recorded as owned, so they count as bought from the
        // start.
        BuyItem(SE_HIT.SNARE);
        BuyItem(SKIN_MEMBER.DEFAULT);
    }

    //옷장을 열(다시 열)때마다 이펙트 옵션을 초기화하기 위함
    public void OnOpen()
    {
        // Throws away any preview left from the last visit, so the closet always opens on the
        // equipped choices.
        hitType = equipHitType;
        skinType = equipSkinType;
    }
    public void OnClose()
    {
        hitType = equipHitType;
        skinType = equipSkinType;
    }

    /// <summary>
    /// Steps the previewed hit sound or skin one place and returns false at either end instead of
    /// wrapping. Hit values stay in 0..HIHAT and skin values in 0..WAKGOOD.
    /// </summary>
    public bool ChangeSkin(CLOSET_OPTION type, bool isLeft)
    {
        switch(type)
        {
            //===히트 타입
            case CLOSET_OPTION.HIT:

                //Left
                if ((int)hitType > 0 & isLeft)
                {
                    hitType--;

                    return true;
                }
                if ((int)hitType < (int)SE_HIT.HIHAT && !isLeft) //Max 0~2
                {
                    hitType++;

                    return true;
                }

                break;

            //===스킨 타입
            case CLOSET_OPTION.SKIN:

                //Left
                if ((int)skinType > 0 & isLeft)
                {
                    skinType--;

                    return true;
                }
                if ((int)skinType < (int)SKIN_MEMBER.WAKGOOD && !isLeft) //Max 0~7
                {
                    skinType++;

                    return true;
                }

                break;
        }

        return false;
    }

    /// <summary>
    /// Returns true only when the preview differs from what is already equipped, so a repeat equip
    /// reports no change.
    /// </summary>
    public bool EquipSkin(CLOSET_OPTION type)
    {
        switch (type)
        {
            case CLOSET_OPTION.HIT:
                if(equipHitType != hitType)
                {
                    equipHitType = hitType;
                    return true;
                }
                break;
            case CLOSET_OPTION.SKIN:
                if (equipSkinType != skinType)
                {
                    equipSkinType = skinType;
                    return true;
                }
                break;
        }

        return false;
    }

    public bool IsBuyCurrentHit()
    {
        return IsBuyItem(hitType);
    } 
    public bool IsBuyCurrentSkin()
    {
            return IsBuyItem(skinType);
    }

    public bool IsBuyItem(SE_HIT type)
    {
        // Ids join a prefix and the enum name, so SNARE becomes "hit_SNARE"; the prefix keeps hit
        // and skin ids apart.
        string id = string.Format("{0}{1}", ID_HIT, type);
        return lordetraItemList.Contains(id);
    }
    public bool IsBuyItem(SKIN_MEMBER type)
    {
        string id = string.Format("{0}{1}", ID_SKIN, type);
        return lordetraItemList.Contains(id);
    }
    public void BuyItem(SE_HIT type)
    {
        string id = string.Format("{0}{1}", ID_HIT, type);
        // Adds without checking for an existing entry; IsBuyItem only uses Contains, so a repeat
        // entry does not change its answer.
        lordetraItemList.Add(id);
    }
    public void BuyItem(SKIN_MEMBER type)
    {
        string id = string.Format("{0}{1}", ID_SKIN, type);
        lordetraItemList.Add(id);
    }

    //===옵션 변경
    public bool ChangeOption(CLOSET_OPTION type, bool isLeft)
    {
        // Same stepping rules as ChangeSkin, extended to game mode, pattern and the rate display.
        // Each returns true only when a value actually changed.
        switch(type)
        {
            //===게임 종류
            case CLOSET_OPTION.MODE:

                //Left
                if ((int)gameMode > 0 & isLeft)
                {
                    gameMode--;

                    return true;
                }
                if ((int)gameMode < (int)GAMEMODE.Count - 1 && !isLeft) //Max 0~2
                {
                    gameMode++;

                    return true;
                }

                break;

            //===차트 변형
            case CLOSET_OPTION.PATTERN:

                //Left
                if ((int)pattern > 0 & isLeft)
                {
                    pattern--;

                    return true;
                }
                if ((int)pattern < (int)PATTERN.Count - 1 && !isLeft) //Max 0~2
                {
                    pattern++;

                    return true;
                }

                break;

            //===판정 출력
            case CLOSET_OPTION.RATE:

                //Left
                if (isShowRate & isLeft)
                {
                    isShowRate = false;

                    return true;
                }
                if (!isShowRate && !isLeft) 
                {
                    isShowRate = true;

                    return true;
                }

                break;

            //===히트 타입
            case CLOSET_OPTION.HIT:

                //Left
                if ((int)hitType > 0 & isLeft)
                {
                    hitType--;

                    return true;
                }
                if ((int)hitType < (int)SE_HIT.HIHAT && !isLeft) //Max 0~2
                {
                    hitType++;

                    return true;
                }

                break;

            //===스킨 타입
            case CLOSET_OPTION.SKIN:

                //Left
                if ((int)skinType > 0 & isLeft)
                {
                    skinType--;

                    return true;
                }
                if ((int)skinType < (int)SKIN_MEMBER.WAKGOOD && !isLeft) //Max 0~7
                {
                    skinType++;

                    return true;
                }

                break;
        }

        return false;
    }

    //현재 옷장에서 타입에 맞는 컨텐츠 가져오기
    //현재 모드를 변경(isLeft의 유효값에 따라)시킨 상태에서 출력됨
    public string GetClosetContent(CLOSET_OPTION type, out bool isLeft, out bool isRight)
    {
        string result = string.Empty;

        switch (type)
        {
            //===게임 종류
            case CLOSET_OPTION.MODE:

                // The array size has to match the three labels for this to compile, so
                // GAMEMODE.Count is 3; labels are indexed by the enum value.
                string[] modeContent = new string[(int)GAMEMODE.Count] { "일반", "플러스", "오토" };
                result = modeContent[(int)gameMode];

                // isLeft and isRight report whether a step in that direction is possible, matching
                // the bounds used by ChangeOption.
                isLeft = (int)gameMode > 0;
                isRight = (int)gameMode < (int)GAMEMODE.Count - 1;

                break;

            //===차트 변형
            case CLOSET_OPTION.PATTERN:

                string[] patternContent = new string[(int)PATTERN.Count] { "OFF", "미러", "랜덤" };
                result = patternContent[(int)pattern];

                isLeft = (int)pattern > 0;
                isRight = (int)pattern < (int)PATTERN.Count - 1;

                break;

            //===판정 출력
            case CLOSET_OPTION.RATE:

                result = isShowRate ? "출력" : "미출력";

                isLeft = isShowRate;
                isRight = !isShowRate;

                break;

            //===서클 노트
            case CLOSET_OPTION.CIRCLE_NOTE:

                result = "LOCKED";

                isLeft = false;
                isRight = false;

                break;

            // HIT and SKIN also end up here, returning an empty string with both arrows off.
            default:

                isLeft = false;
                isRight = false;

                break;

        }



        return result;
    }

    //==카드 관련
    public void EquipCard(Card card)
    {
        equipCard.Add(new HaveCard(card));
    }
    public void UnEquipCard(Card card)
    {
        // Only the first card with a matching id is removed.
        for (int i = 0; i < equipCard.Count; i++)
        {
            if (equipCard[i].id == card.id)
            {
                equipCard.RemoveAt(i);
                return;
            }
        }
    }
    public bool IsEquipCard(Card card)
    {
        for (int i = 0; i < equipCard.Count; i++)
        {
            if (equipCard[i].id == card.id)
            {
                return true;
            }
        }

        return false;
    }
    public HaveCard GetHaveCard(CARD id) //가져오지 못 했을 경우 null값을 반환 할 수 있음
    {
        for (int i = 0; i < equipCard.Count; i++)
        {
            if (equipCard[i].id == id)
            {
                return equipCard[i];
            }
        }

        return null;
    }

    /// <summary>
    /// The index is used directly, so it must be a valid MODE value below MODE.Count.
    /// </summary>
    public void SwitchApplyMode(int index)
    {
        isApplyCardModes[index] = !isApplyCardModes[index];
    }
    public bool IsApplyMode(MODE mode)
    {
        return isApplyCardModes[(int)mode];
    }

    public void Save()
    {
        // Throws if RegestedEvent has not run yet, since onSave would still be null.
        onSave();
    }

    public void Load()
    {
        onLoad();
    }
}
