/*
 * Fades the music in or out over 0.5 seconds and stops the source once it is silent. A new fade
 * cancels the one running.
 */
using System.Collections;
using UnityEngine;

// 싱크 조절실의 배경 음악: 안내 중에는 들리고, 측정 중에는 꺼집니다.
public class TimmingBGM : MonoBehaviour
{
	[SerializeField] private AudioSource source = null;

	private const float FADE_TIME = 0.5f;

	public void OnFadeIn()
	{
		StopAllCoroutines();
		source.Play();
		StartCoroutine(IEFade(1f));
	}

	public void OnFadeOut()
	{
		StopAllCoroutines();
		StartCoroutine(IEFade(0f));
	}

	private IEnumerator IEFade(float destination)
	{
		// Exact comparison ends the loop because MoveTowards reaches the target value exactly.
		while (source.volume != destination)
		{
			source.volume = Mathf.MoveTowards(source.volume, destination, Time.deltaTime / FADE_TIME);
			yield return null;
		}

		if (destination <= 0f)
		{
			source.Stop();
		}
	}
}
