/*
 * Plays a hit sound chosen once at Start from the closet's hit type, unless the static mute flag
 * is set.
 */
using UnityEngine;

// 노트를 쳤을 때의 타격음 (옷장의 히트 타입)
public class DirectWav : Singleton<DirectWav>
{
    public static bool isMute;

    [SerializeField]
    private AudioSource source;
    [SerializeField]
    private AudioClip[] hitClips;

    private void Start()
    {
        source.clip = hitClips[(int)BundlePackage.closet.hitType];
    }

    public void Play()
    {
        if (isMute)
        {
            return;
        }

        // Stopping first restarts the clip from the beginning on rapid hits.
        source.Stop();
        source.Play();
    }
}
