/*
 * Judges hits on the calibration chart, ignores player input for one second after Start, and
 * labels the lane hotkeys. Each TryJudge result, the perfect window in milliseconds and the note
 * time are sent through onHitOffset, whose parameters fit TimmingGuide.OnHitMilliText; the labels
 * are rebuilt from key settings on start and when options close.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class TimmingJudgement : Judgement
{
	[Header("Timming")]
	[SerializeField] private TMP_Text[] hotKeys = null;
	[SerializeField] private UnityEvent<JUDGE, double, double> onHitOffset = null;

	private bool isDelay = true;

	protected void Start()
	{
		base.Start();

		UpdateHotKeyText();

		// Blocks UserInput for one second after Start.
		isDelay = true;
		StartCoroutine(Delay());
	}

	private IEnumerator Delay()
	{
		yield return new WaitForSeconds(1f);
		isDelay = false;
	}

	protected void Update()
	{
		if (!music.isSetMusic)
			return;

		// Misses and the end of the chart are still checked during the delay or while a window is
		// open; only player input is suspended.
		MissCheck();
		EndJudgeCheck();

		if (Windows.isShowing || isDelay)
			return;

		UserInput();
	}

	protected override JUDGE TryJudge(double noteTime, double ratio = 1.0)
    {
		var judge = base.TryJudge(noteTime, ratio);
		// Raised for every attempt, including a None result; the receiver in TimmingGuide ignores
		// None and Miss.
		onHitOffset?.Invoke(judge, GetPerfectJudgeMilliSec(), noteTime);

		return judge;
	}

	/// <summary>
	/// Refreshes labels after the options close so a rebinding shows at once.
	/// </summary>
	public void OnCloseOption()
	{
		UpdateHotKeyText();
    }

	private void UpdateHotKeyText()
	{
		// Label i shows the key bound to lane i of the KEY.Key4 layout.
		for (int i = 0; i < hotKeys.Length; i++)
		{
			var key = Setting.Instance.GetKey(KEY.Key4, i, true);
			var keyText = key.ToString();

			// Keys with no case keep their enum name, e.g. KeyCode.A shows as A, while digit,
			// keypad, arrow and symbol keys get short text such as 1, Pad1, ← or [.
			switch (key)
			{
				case KeyCode.BackQuote: keyText = "`"; break;
				case KeyCode.Alpha1: keyText = "1"; break;
				case KeyCode.Alpha2: keyText = "2"; break;
				case KeyCode.Alpha3: keyText = "3"; break;
				case KeyCode.Alpha4: keyText = "4"; break;
				case KeyCode.Alpha5: keyText = "5"; break;
				case KeyCode.Alpha6: keyText = "6"; break;
				case KeyCode.Alpha7: keyText = "7"; break;
				case KeyCode.Alpha8: keyText = "8"; break;
				case KeyCode.Alpha9: keyText = "9"; break;
				case KeyCode.Alpha0: keyText = "0"; break;

				case KeyCode.Keypad1: keyText = "Pad1"; break;
				case KeyCode.Keypad2: keyText = "Pad2"; break;
				case KeyCode.Keypad3: keyText = "Pad3"; break;
				case KeyCode.Keypad4: keyText = "Pad4"; break;
				case KeyCode.Keypad5: keyText = "Pad5"; break;
				case KeyCode.Keypad6: keyText = "Pad6"; break;
				case KeyCode.Keypad7: keyText = "Pad7"; break;
				case KeyCode.Keypad8: keyText = "Pad8"; break;
				case KeyCode.Keypad9: keyText = "Pad9"; break;
				case KeyCode.Keypad0: keyText = "Pad0"; break;

				case KeyCode.Plus:
				case KeyCode.KeypadPlus: keyText = "+"; break;
				case KeyCode.Minus:
				case KeyCode.KeypadMinus: keyText = "-"; break;
				case KeyCode.Equals: keyText = "="; break;
				case KeyCode.Backspace: keyText = "Back"; break;
				case KeyCode.KeypadMultiply: keyText = "*"; break;

				case KeyCode.LeftArrow: keyText = "←"; break;
				case KeyCode.UpArrow: keyText = "↑"; break;
				case KeyCode.DownArrow: keyText = "↓"; break;
				case KeyCode.RightArrow: keyText = "→"; break;

				case KeyCode.LeftControl:
				case KeyCode.RightControl: keyText = "Ctrl"; break;
				case KeyCode.LeftAlt:
				case KeyCode.RightAlt: keyText = "Alt"; break;

				case KeyCode.Return:
				case KeyCode.KeypadEnter: keyText = "Enter"; break;

				case KeyCode.Comma: keyText = ","; break;
				case KeyCode.Period: keyText = "."; break;
				case KeyCode.Slash: keyText = "/"; break;
				case KeyCode.LeftBracket: keyText = "["; break;
				case KeyCode.RightBracket: keyText = "]"; break;
				case KeyCode.Quote: keyText = "'"; break;
				case KeyCode.Semicolon: keyText = ";"; break;
				case KeyCode.Tab: keyText = "Tab"; break;
				case KeyCode.LeftShift: keyText = "LShift"; break;
				case KeyCode.RightShift: keyText = "RShift"; break;
				case KeyCode.KeypadDivide: keyText = "Pad/"; break;
				case KeyCode.Numlock: keyText = "Num"; break;
			}

			hotKeys[i].text = keyText;
		}
	}
}
