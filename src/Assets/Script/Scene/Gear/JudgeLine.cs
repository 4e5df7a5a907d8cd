/*
 * One input lane for judging. It holds the queue of notes waiting in its lane, the key read from
 * settings for its index, a hit particle effect placed at the pivot, and the toggle it mirrors
 * while pressed. Judgement fills the queue and calls Press and HitEffect each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JudgeLine : MonoBehaviour
{
    [SerializeField]
    private int index;
    [SerializeField]
    private RectTransform lineRect;
    [SerializeField]
    private Image lineImage;
    [SerializeField]
    private RectTransform hitPivot;
    [SerializeField]
    private ParticleSystem hitEffect;

    private ParticleSystem effect;

    private Toggle button;

    public Queue<Note> noteList { get; private set; }

    public KeyCode mainKey { get; private set; }

    private void Start()
    {
        noteList = new Queue<Note>();
        // The effect is instantiated with no parent, so OnDestroy destroys it explicitly along
        // with the lane.
        effect = Instantiate(hitEffect);

        // The pivot's position is converted through the main camera into world space, with z
        // flattened to 0.
        Vector3 effectPos = Camera.main.ScreenToWorldPoint(hitPivot.position);
        effectPos.z = 0;
        effect.transform.position = effectPos;
        lineImage.enabled = false;
        gameObject.SetActive(true);

        mainKey = Setting.Instance.GetKey(KEY.Key4, index, true);
    }

    private void OnDestroy()
    {
        if (effect != null)
        {
            Destroy(effect.gameObject);
        }
    }

    public void SetButton(Toggle button)
    {
        this.button = button;
    }

    /// <summary>
    /// SetButton must run before Press, because button is otherwise unassigned.
    /// </summary>
    public void Press(bool isOn)
    {
        lineImage.enabled = isOn;
        button.isOn = isOn;
    }

    public void HitEffect()
    {
        effect.Play();
    }
}
