/*
 * Moves a fixed pool of beat bars to beat multiples around the scrolling pivot. Setup must run
 * before OnMove, so that beatHeight is set first.
 */
using UnityEngine;

// 박자선: 화면에 보이는 만큼의 선을 박자 간격으로 다시 놓습니다.
public class BeatBarManager : MonoBehaviour
{
    [SerializeField]
    private RectTransform[] bars;
    [SerializeField]
    private Transform movePivot;

    private float beatHeight;

    public void Setup()
    {
        beatHeight = Music.Instance.beatHeight;
        OnMove();
    }

    public void OnMove()
    {
        // With a pivot y of -1250 and a beatHeight of 500, floor(2.5) gives 2, so the bars land at
        // 1000, 1500, 2000 and so on.
        int firstBeat = Mathf.FloorToInt(-movePivot.localPosition.y / beatHeight);
        for (int i = 0; i < bars.Length; i++)
        {
            bars[i].localPosition = new Vector3(0f, (firstBeat + i) * beatHeight, 0f);
        }
    }
}
