using System;

[Serializable]
public class Stage
{
    public STORY_CATEGORY category;
    public string[] readyList;

    public Stage(STORY_CATEGORY category, string[] readyList)
    {
        this.category = category;
        this.readyList = readyList;
    }
}
