using System;

[Serializable]
public class StoryRow
{
    public string name;
    public string text;

    public StoryRow(string name, string text)
    {
        this.name = name;
        this.text = text;
    }
}
