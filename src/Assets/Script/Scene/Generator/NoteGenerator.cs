using System;
using UnityEngine;

// PLACEHOLDER: to be written
public class NoteGenerator : Generator
{
    public static NoteGenerator Instance { get; private set; }
    public event Action onPauseGame;
    public event Action onUnpauseGame;

    protected override void StartGenerator()
    {
    }

    public void ActiveCard(CARD card)
    {
    }
}
