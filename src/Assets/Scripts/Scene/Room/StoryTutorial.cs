/*
 * page is -1 while the tutorial is closed, and that makes Update ignore Enter. OnStartTutorial
 * shows page 0, and each Enter goes forward until past the last page.
 */
using System;
using UnityEngine;
using TMPro;

// 안내 문구를 한 장씩 보여주고(Enter로 넘김), 끝나면 onEnd를 부릅니다.
public class StoryTutorial : MonoBehaviour
{
	[SerializeField] private GameObject panel = null;
	[SerializeField] private TMP_Text pageText = null;
	[SerializeField] private string[] pages = null;

	private Action onEnd;
	private int page = -1;

	public void OnStartTutorial(Action onEnd)
	{
		this.onEnd = onEnd;
		page = 0;
		panel.SetActive(true);
		pageText.text = pages[page];
	}

	private void Update()
	{
		if (page < 0 || !Input.GetKeyDown(KeyCode.Return))
		{
			return;
		}

		page++;
		if (page < pages.Length)
		{
			pageText.text = pages[page];
			return;
		}

		// Reset before onEnd is called, so the callback can start the tutorial again.
		page = -1;
		panel.SetActive(false);
		onEnd?.Invoke();
	}
}
