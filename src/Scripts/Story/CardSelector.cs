using System;
using UnityEngine;

// PLACEHOLDER: to be written
public class CardSelector : MonoBehaviour
{
    public static int pickCount;
    public static event Action onEndSelect;
}
