/*
 * A title button that ignores submit and arrow navigation while a window is showing, returning
 * itself instead of moving.
 */
using UnityEngine;

public class TitleButtonDifficult : TitleButtonUI
{
	public override void OnSubmit()
	{
		if (Windows.isShowing)
			return;

		base.OnSubmit();
	}

	protected override UIButton OnArrowUp()
	{
		if (Windows.isShowing)
			return this;

		return base.OnArrowUp();
	}

	protected override UIButton OnArrowDown()
	{
		if (Windows.isShowing)
			return this;

		return base.OnArrowDown();
	}
}
