/*
 * Plays voices and sound effects on two separate sources. Each call replaces what that source was
 * playing.
 */
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
	[SerializeField] private AudioSource voiceSource;
	[SerializeField] private AudioSource seSource;

	public void PlayVoice(AudioClip clip)
	{
		voiceSource.clip = clip;
		voiceSource.Play();
	}

	public void PlaySe(AudioClip clip, float volume, bool isLoop)
	{
		seSource.clip = clip;
		seSource.volume = volume;
		seSource.loop = isLoop;
		seSource.Play();
	}
}
