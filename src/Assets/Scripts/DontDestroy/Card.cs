using UnityEngine;

public enum CARD
{
    None,
    Tree,
    Snail,
    Pop,
}

/// <summary>
/// HaveCard keeps only id and level, so value and sound stay here.
/// </summary>
public class Card : ScriptableObject
{
    public CARD id;
    public int level;
    public int value;
    public AudioClip sound;
}
