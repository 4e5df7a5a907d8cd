using System;

[Serializable]
public class HaveCard
{
    public CARD id;
    public int level;

    /// <summary>
    /// Copies id and level at equip time, so later Card edits don't follow. A null card throws.
    /// </summary>
    public HaveCard(Card card)
    {
        this.id = card.id;
        this.level = card.level;
    }
}
