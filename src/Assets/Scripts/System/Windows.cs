using System.Collections.Generic;
using UnityEngine;

// 열려 있는 창(메뉴, 팝업)을 모아 두고, 하나라도 보이는 동안 isShowing이 참입니다.
public static class Windows
{
	private static readonly List<GameObject> windows = new List<GameObject>();

	public static bool isShowing
	{
		get
		{
			windows.RemoveAll(window => window == null);
			return windows.Exists(window => window.activeInHierarchy);
		}
	}

	public static void Show(GameObject window)
	{
		if (!windows.Contains(window))
		{
			windows.Add(window);
		}
		window.SetActive(true);
	}
}
