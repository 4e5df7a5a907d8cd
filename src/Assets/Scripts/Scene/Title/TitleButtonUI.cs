/*
 * A title button that raises inspector-assigned events after the base select and deselect handling
 * runs.
 */
using UnityEngine;
using UnityEngine.Events;

public class TitleButtonUI : UIButton
{
	[SerializeField] protected UnityEvent onSelected = null;
	[SerializeField] protected UnityEvent onDeselected = null;

	public override void OnSelect()
	{
		base.OnSelect();
		onSelected?.Invoke();
	}

	public override void OnDeselect()
	{
		base.OnDeselect();
		onDeselected?.Invoke();
	}
}
