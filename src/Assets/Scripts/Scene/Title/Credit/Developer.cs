/*
 * A credit button that reports its displayed name through onSelected when selected, and on exactly
 * the third OnSelectDeveloper call swaps its image and plays a voice clip; OnEnable restores the
 * image and resets the count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Developer : UIButton
{
	[SerializeField] private Image oneImage = null;
	[SerializeField] private Sprite changeSprite = null;
	[SerializeField] private TMP_Text nameText = null;
	[SerializeField] private AudioSource voiceFx = null;

	private int count;
	private Sprite beforeSprite;

	public event Action<string> onSelected;

	protected void OnEnable()
	{
		if(beforeSprite != null)
		{
			oneImage.sprite = beforeSprite;
		}

		count = 0;
	}

	public override void OnSelect()
	{
		base.OnSelect();
		onSelected?.Invoke(nameText.text);
	}

	public void OnSelectDeveloper()
	{
		count++;

		if(count == 3 && changeSprite != null)
		{
			beforeSprite = oneImage.sprite;
			oneImage.sprite = changeSprite;
			voiceFx.Play();
		}
	}
}
