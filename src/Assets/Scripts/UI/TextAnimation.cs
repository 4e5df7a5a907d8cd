/*
 * Reveals text one character at a time at charPerSecond using TMP's visible-character limit, then
 * calls onEnd. Empty content ends at once, and a new PlayText drops the old onEnd.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;

// 글자를 한 자씩 보여줍니다.
public class TextAnimation : MonoBehaviour
{
	[SerializeField] private TMP_Text text = null;
	[SerializeField] private float charPerSecond = 30f;

	public void PlayText(string content, Action onEnd)
	{
		StopAllCoroutines();
		StartCoroutine(IEPlayText(content, onEnd));
	}

	private IEnumerator IEPlayText(string content, Action onEnd)
	{
		text.maxVisibleCharacters = 0;
		text.text = content;

		float count = 0f;
		while (text.maxVisibleCharacters < content.Length)
		{
			count += charPerSecond * Time.deltaTime;
			// At 30 characters per second, a 0.1 s frame raises count to 3 and shows three
			// characters.
			text.maxVisibleCharacters = Mathf.Clamp((int)count, 0, content.Length);
			yield return null;
		}

		onEnd?.Invoke();
	}
}
