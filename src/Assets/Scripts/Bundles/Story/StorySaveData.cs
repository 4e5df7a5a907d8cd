using System;
using System.Collections.Generic;

[Serializable]
public class StorySaveData : IBundle
{
    public STORY_DIFFICULT difficult;
    public int life;
    public int hp;
    public int maxHp;
    public int storyLevel;
    public bool isBeforeFail;
    public bool isReadStory;
    public bool isHaveStory;
    public Stage[] stages;
    public List<HaveCard> haveCards;
    public STORY_STATE storyState;
    public MUSIC_STATE musicState;

    Action onSave;
    Action onLoad;

    public StorySaveData()
    {
        storyLevel = -1;
        stages = new Stage[0];
        haveCards = new List<HaveCard>();
    }

    public void RegestedEvent(Action onSave, Action onLoad)
    {
        this.onSave = onSave;
        this.onLoad = onLoad;
    }
}
