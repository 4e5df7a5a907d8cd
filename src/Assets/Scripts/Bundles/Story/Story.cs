using System;
using System.Collections.Generic;

// 스토리 텍스트: "[STORY_STATE]" 줄 아래로 "이름: 대사" 줄이 이어집니다.
public class Story
{
    public Dictionary<STORY_STATE, StoryRow[]> storyRows;

    public Story(string text)
    {
        storyRows = new Dictionary<STORY_STATE, StoryRow[]>();
        STORY_STATE state = STORY_STATE.Invite;
        List<StoryRow> rows = null;

        foreach (string raw in text.Split('\n'))
        {
            string line = raw.Trim();
            if (line.Length == 0)
            {
                continue;
            }

            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                if (rows != null)
                {
                    storyRows[state] = rows.ToArray();
                }
                state = (STORY_STATE)Enum.Parse(typeof(STORY_STATE), line.Substring(1, line.Length - 2));
                rows = new List<StoryRow>();
                continue;
            }

            int split = line.IndexOf(':');
            rows.Add(split < 0 ? new StoryRow(string.Empty, line) : new StoryRow(line.Substring(0, split).Trim(), line.Substring(split + 1).Trim()));
        }

        if (rows != null)
        {
            storyRows[state] = rows.ToArray();
        }
    }
}
