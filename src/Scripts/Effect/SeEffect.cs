using UnityEngine;

// 효과음 하나를 재생하고, 끝나면 스스로 사라집니다.
public class SeEffect : MonoBehaviour
{
    [SerializeField] protected AudioSource source;

    public virtual void SetSE(AudioClip clip, float volumn)
    {
        source.clip = clip;
        source.volume = volumn;
        source.Play();
    }

    /// <summary>
    /// SetSE must run before the first Update, or the object is destroyed at once.
    /// </summary>
    protected void Update()
    {
        if (!source.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
