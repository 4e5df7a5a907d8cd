/*
 * Keyboard menu navigation in which one static selected button reads the arrows and Enter. Moving
 * deselects this button and selects its neighbour, and a missing neighbour keeps the selection.
 */
using UnityEngine;
using UnityEngine.Events;

// 선택된 버튼 하나가 위/아래 화살표와 Enter를 받습니다.
public class UIButton : MonoBehaviour
{
	[SerializeField] protected UIButton upButton = null;
	[SerializeField] protected UIButton downButton = null;
	[SerializeField] protected UnityEvent onSubmit = null;
	[SerializeField] private bool isFirstSelected = false;

	private static UIButton selected;
	/// <summary>
	/// Frame of the last selection change. A newly selected button skips that frame, so one key
	/// press doesn't move twice.
	/// </summary>
	private static int selectFrame;

	protected void Start()
	{
		if (isFirstSelected)
		{
			OnSelect();
		}
	}

	public virtual void OnSelect()
	{
		selected = this;
		selectFrame = Time.frameCount;
	}

	public virtual void OnDeselect()
	{
		if (selected == this)
		{
			selected = null;
		}
	}

	public virtual void OnSubmit()
	{
		onSubmit?.Invoke();
	}

	protected virtual UIButton OnArrowUp()
	{
		// Returning this means no move.
		return upButton != null ? upButton : this;
	}

	protected virtual UIButton OnArrowDown()
	{
		return downButton != null ? downButton : this;
	}

	protected void Update()
	{
		// Only the selected button reacts, and never in the frame it was selected.
		if (selected != this || selectFrame == Time.frameCount)
		{
			return;
		}

		UIButton next = this;
		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			next = OnArrowUp();
		}
		else if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			next = OnArrowDown();
		}
		else if (Input.GetKeyDown(KeyCode.Return))
		{
			// Enter leaves next as this, so submitting never changes the selection.
			OnSubmit();
		}

		if (next != this)
		{
			OnDeselect();
			next.OnSelect();
		}
	}
}
