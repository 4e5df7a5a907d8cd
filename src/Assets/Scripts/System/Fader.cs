/*
 * Fades a canvas group over 0.5 seconds. FadeOut goes from 0 to 1 and then calls onEnd; FadeIn
 * goes from 1 to 0. Each call cancels a fade in progress.
 */
using System;
using System.Collections;
using UnityEngine;

public class Fader : Singleton<Fader>
{
	[SerializeField] private CanvasGroup group;

	private const float FADE_TIME = 0.5f;

	public void FadeOut(Action onEnd = null)
	{
		StopAllCoroutines();
		StartCoroutine(IEFade(0f, 1f, onEnd));
	}

	public void FadeIn()
	{
		StopAllCoroutines();
		StartCoroutine(IEFade(1f, 0f, null));
	}

	private IEnumerator IEFade(float start, float destination, Action onEnd)
	{
		// The start alpha is forced, so every fade runs its full length from its start value even
		// if it interrupts another.
		group.alpha = start;
		while (group.alpha != destination)
		{
			group.alpha = Mathf.MoveTowards(group.alpha, destination, Time.deltaTime / FADE_TIME);
			yield return null;
		}

		onEnd?.Invoke();
	}
}
