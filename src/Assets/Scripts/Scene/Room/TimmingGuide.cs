/*
 * Runs the timing-calibration room: it builds a one-sheet bundle from a fixed chart, rebuilds the
 * gear from the closet skin, and replays that chart in a loop. Start sets the Enter confirmation
 * text and action for the tutorial type, then ShowTutorial plays the guide and clears isShowGuide,
 * which IEPlayMusic waits on before playing. Each finished loop fades out in IEEndJudgement and
 * restarts through StartGenerator. Once isHotkey is set, Update reads keys that nudge the offsets,
 * and OnHitMilliText reports how early or late each hit landed.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class TimmingGuide : Generator
{
	public enum TUTORIAL
	{
		MusicSync,
		NoteSync,
		Demo,
	}

	[Header("Gear")]
	[SerializeField] private Transform gearBackPivot = null;
	[SerializeField] private GearBack gearBack = null;
	[SerializeField] private Transform gearBasePivot = null;
	[SerializeField] private GearBase gearBase = null;
	[SerializeField] private Judgement judgement = null;

	[Header("Text")]
	[SerializeField] private TMP_Text speedText = null;
	[SerializeField] private TMP_Text noteSyncText = null;
	[SerializeField] private TMP_Text musicSyncText = null;

	[Header("Sheet")]
	[SerializeField] private TextAsset infoFile = null;
	[SerializeField] private TextAsset sheetFile = null;
	[SerializeField] private AudioClip audioClip = null;

	[Header("Timming")]
	[SerializeField] protected OptionHandler handler = null;
	[SerializeField] protected AudioSource hotKeySe = null;
	[SerializeField] protected GameObject offsetMilliPanel = null;
	[SerializeField] protected TMP_Text offsetMilliText = null;

    [Header("JudgeLine")]
    [SerializeField] private RectTransform realJudgeLine = null;

	[Header("Guide")]
	[SerializeField] private TUTORIAL tutorialType = TUTORIAL.MusicSync;
	[SerializeField] private StoryTutorial noteSyncTurorial = null;
	[SerializeField] private TimmingBGM bgm = null;
	[SerializeField] private Closet closet = null;
	[SerializeField] private GameObject tipPanel = null;
	[SerializeField] private GameObject nextGuide = null;

	/// <summary>
	/// Not assigned in this class; only the Demo Enter action reads it, as the scene to load.
	/// </summary>
	public static string beforeScene = null;

	protected MusicBundle bundle = null;
	protected bool isShowGuide;
	protected bool isGenerating;
	protected bool isEndSheet;
	/// <summary>
	/// Stays false until the guide ends and its short wait passes; the F1 reload clears it so no
	/// hotkey fires during the fade.
	/// </summary>
	protected bool isHotkey;

	protected string enterMent;
	protected System.Action enterFunc;

	/// <summary>
	/// Running sum and count of counted hits in the current loop, used for the displayed average.
	/// </summary>
	private double totalMilliSec;
	private int hitCount;

	protected void Awake()
	{
		base.Awake();

		// The info and sheet text assets are decrypted before JSON parsing.
		var info = JsonUtility.FromJson<MusicInfo>(CryptManager.Decrypt(infoFile.text));
		var sheet = new MusicSheet(JsonUtility.FromJson<MusicSheet.SheetData>(CryptManager.Decrypt(sheetFile.text)));

		bundle = new PlayMusicBundle("Timming", "Timming", new MusicBundle.MusicPack(string.Empty, string.Empty), info, null, string.Empty, null, new MusicSheet[] { sheet });
		bundle.hiddenIndex = -1;
		bundle.audioClip = audioClip;

        realJudgeLine.gameObject.SetActive(false);
        offsetMilliPanel.gameObject.SetActive(false);

		// 배경 설정
		Destroy(gearBack.gameObject);
		Destroy(gearBase.gameObject);

		// The old gear is replaced with the back and base prefabs of the closet's skin type;
		// buttons and judge lines are linked only after both new instances exist.
		gearBack = Instantiate(BundlePackage.resourceBundle.GetGearBundle(closet.skinType).gearBack, gearBackPivot);
		gearBase = Instantiate(BundlePackage.resourceBundle.GetGearBundle(closet.skinType).gearBase, gearBasePivot);

		gearBack.SetupButtons(gearBase.GetGearButtons());
		judgement.SetupJudgeLine(gearBack.GetJudgeLines());

		// The sound-sync step starts with both offsets at zero.
		if (tutorialType == TUTORIAL.MusicSync)
		{
			User.Instance.SyncOffset = 0;
			User.Instance.NoteOffset = 0;
		}

		base.Awake();
	}

	protected void Start()
	{
		// Set before base.Start so the guide counts as showing from the outset; IEPlayMusic holds
		// playback while it is true.
		isShowGuide = true;

		base.Start();

		switch (tutorialType)
		{
			case TUTORIAL.MusicSync:
				enterMent = "<size=105%><설정 완료></size>\n소리 싱크 조절이 잘 되었나요?";
				enterFunc = () =>
				{
					transform.root.gameObject.SetActive(false);
					nextGuide.SetActive(true);
				};
				break;
			case TUTORIAL.NoteSync:
				enterMent = "<size=105%><설정 완료></size>\n노트 싱크 조절이 잘 되었나요?";
				enterFunc = () =>
				{
					transform.root.gameObject.SetActive(false);
					nextGuide.SetActive(true);
				};
				break;
			case TUTORIAL.Demo:
				enterMent = "<size=105%><설정 완료></size>\n싱크 조절을 종료할까요?";
				enterFunc = () =>
				{
					// Demo ends calibration: the option handler is hidden, isEndSheet stops
					// Update, and the fade loads beforeScene.
					handler.gameObject.SetActive(false);
					isEndSheet = true;
					Singleton<Fader>.Instance.FadeOut(() =>
					{
						SceneManager.LoadScene(beforeScene);
					});
				};
				break;
		}

		StartCoroutine(ShowTutorial());
	}

	private IEnumerator ShowTutorial()
	{
		tipPanel.SetActive(false);
		bgm.OnFadeIn();

		bool isEnd = false;
		bool isShowTutorial = false;

		// The guide plays for both sync types, and for Demo only when IsTutorial(TimmingEnd)
		// returns false.
		if (tutorialType != TUTORIAL.Demo || 
			(tutorialType == TUTORIAL.Demo && !TutorialData.Instance.IsTutorial(TutorialData.TUTORIAL.TimmingEnd)))
		{
			isShowTutorial = true;

			noteSyncTurorial.OnStartTutorial(() =>
			{
				isEnd = true;
			});

			while (!isEnd)
			{
				yield return null;
			}
		}

		offsetMilliPanel.SetActive(true);
		tipPanel.SetActive(true);
		bgm.OnFadeOut();
		isShowGuide = false;

		// Hotkeys unlock 1 second later when no guide was shown, or 0.1 seconds after a guide.
		if(!isShowTutorial)
		{
			yield return new WaitForSeconds(1f);
		}
		else
		{
			yield return new WaitForSeconds(0.1f);
		}

		isHotkey = true;
	}

	/// <summary>
	/// Applies the current speed and sync so labels and note positions match the user's values,
	/// snaps notes into place, then starts waiting for playback.
	/// </summary>
	protected override void StartGenerator()
	{
		SetupGenerator(bundle);

		OnApplyChangeSpeed();
		OnApplyChangeSync();

		SetPositionForce();
		StartCoroutine(IEPlayMusic());
	}

	protected IEnumerator IEPlayMusic()
	{
		music.OnStopMusic();

		// Playback begins only after the guide closes plus 0.25 seconds, and notes are registered
		// with the judge before the music starts.
		while (isShowGuide)
		{
			yield return null;
		}

		yield return new WaitForSeconds(0.25f);

		Singleton<Judgement>.Instance.SetupNote(noteList);

		isGenerating = true;
		SetPositionForce();

		music.OnPlayMusic();
		OnClearHitMilliSec();
	}

	/// <summary>
	/// isGenerating is cleared at once in the coroutine, so Update stops advancing notes while the
	/// music fades.
	/// </summary>
	public void OnEndJudgement()
	{
		Debug.Log("ONEND");
		StartCoroutine(IEEndJudgement());
	}

	private IEnumerator IEEndJudgement()
	{
		isGenerating = false;

		var time = 1f;

		// Volume falls linearly from 1 to 0 over about one second of frame time, e.g. about 0.017
		// per frame at 60 fps.
		while(true)
		{
			time = Mathf.Clamp(time - Time.deltaTime, 0f, 1f);
			music.audio.volume = time;
			if (time <= 0f)
				break;

			yield return null;
		}

		// Volume is restored after stopping so the next loop plays at full level; StartGenerator
		// then replays the same chart.
		music.OnStopMusic();
		music.audio.volume = 1f;

		yield return new WaitForSeconds(0.5f);
		StartGenerator();
	}

	protected void Update()
	{
		if (!music.isSetMusic || isEndSheet)
			return;
		
		// Notes advance only while playing with no window open; otherwise they are held at their
		// forced position.
		if(isGenerating && !Windows.isShowing)
		{
			UpdateMove();
		}
		else
		{
			SetPositionForce();
		}

		ShowingNote();
		ChangeSpeed();

		if (!music.isSetMusic || Windows.isShowing || isEndSheet || !isHotkey)
			return;

		OnTimmingHotkey();
	}

	private void OnClearHitMilliSec()
	{
		totalMilliSec = 0;
		hitCount = 0;

		var builder = new StringBuilder();
		builder.AppendLine("오차값을 측정해봅시다");
		builder.AppendLine("평균 : 0밀리초");
		builder.AppendLine("현재 : 0밀리초");

		offsetMilliText.text = builder.ToString();
	}

	/// <summary>
	/// Its parameters match what TimmingJudgement passes to onHitOffset. Only judgements ranked
	/// between None and Miss count. The error is music time minus note time, negative meaning
	/// early: with perfectMilliSec 40, an absolute error up to 30 counts as very accurate, under 60
	/// as slightly off, otherwise far off. Hits of -10 and +20 average to +5.
	/// </summary>
	public void OnHitMilliText(Judgement.JUDGE judge, double perfectMilliSec, double noteTime)
	{
		if (Judgement.JUDGE.None < judge && judge < Judgement.JUDGE.Miss)
		{
			var milliSec = Mathf.RoundToInt((float)(music.currentMilliSec - noteTime));
			var absMilliSec = Mathf.Abs(milliSec);
			var isEarly = milliSec < 0;
			hitCount++;

			totalMilliSec += milliSec;
			var averageMilliSec = Mathf.RoundToInt((float)totalMilliSec / hitCount);

			StringBuilder builder = new StringBuilder();

			if (absMilliSec <= perfectMilliSec * 0.75f)
			{
				builder.AppendLine("<color=#FBC02D>아주 정확해요!</color>");
			}
			else if (absMilliSec < perfectMilliSec * 1.5f)
			{
				builder.AppendLine((isEarly ? "<color=#E57373>약간 빨라요" : "<color=#81D4FA>조금 느려요") + "</color>");
			}
			else
			{
				builder.AppendLine((isEarly ? "<color=#B71C1C>많이 빨라요" : "<color=#00BFA5>많이 느려요") + "</color>");
			}
			
			// Zero and positive values get an explicit plus sign; negatives already carry their
			// minus.
			builder.AppendLine(string.Format("평균 : {0}{1}밀리초", averageMilliSec>=0 ? "+" : string.Empty, averageMilliSec));
			builder.AppendLine(string.Format("현재 : {0}{1}밀리초", milliSec >= 0 ? "+" : string.Empty, milliSec));

			offsetMilliText.text = builder.ToString();
		}
	}

	/// <summary>
	/// The hotkey sound plays whenever the base speed input reports a nonzero change.
	/// </summary>
	protected override int InputChangeSpeed()
	{
		var value = base.InputChangeSpeed();
		if (value != 0)
		{
			hotKeySe.Play();
		}
		return value;
	}

	protected void OnTimmingHotkey()
	{
		switch( tutorialType )
		{
			case TUTORIAL.NoteSync: HotkeyNoteSync(); break;
			case TUTORIAL.MusicSync: HotkeyMusicSync(); break;
			case TUTORIAL.Demo: HotkeyMusicSync(); HotkeyNoteSync(); HotkeyTutorial(); break;
		}

		HotkeyEnter();
	}

	protected void HotkeyNoteSync()
	{
		// Each press moves the note offset one step within User's limits and reapplies sync;
		// Equals counts as plus too.
		if (Input.GetKeyDown(KeyCode.Minus))
		{
			user.NoteOffset = Mathf.Clamp(user.NoteOffset - 1, User.MIN_NOTE_OFFSET, User.MAX_NOTE_OFFSET);
			hotKeySe.Play();
			OnApplyChangeSync();
		}
		else if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.Equals))
		{
			user.NoteOffset = Mathf.Clamp(user.NoteOffset + 1, User.MIN_NOTE_OFFSET, User.MAX_NOTE_OFFSET);
			hotKeySe.Play();
			OnApplyChangeSync();
		}
	}

	protected void HotkeyMusicSync()
	{
		// Brackets move the music offset one step within User's limits the same way.
		if (Input.GetKeyDown(KeyCode.LeftBracket))
		{
			user.SyncOffset = Mathf.Clamp(user.SyncOffset - 1, User.MIN_SYNC_OFFSET, User.MAX_SYNC_OFFSET);
			hotKeySe.Play();
			OnApplyChangeSync();
		}
		else if (Input.GetKeyDown(KeyCode.RightBracket))
		{
			user.SyncOffset = Mathf.Clamp(user.SyncOffset + 1, User.MIN_SYNC_OFFSET, User.MAX_SYNC_OFFSET);
			hotKeySe.Play();
			OnApplyChangeSync();
		}
	}

	protected void HotkeyEnter()
	{
		if (Input.GetKeyDown(KeyCode.Return))
		{
			Singleton<Popup>.Instance.Show(enterMent, "예", "아니오", (index) =>
			{
				if(index==0)
				{
					enterFunc();
				}
			});
		}
	}

	protected void HotkeyTutorial()
	{
		if(Input.GetKeyDown(KeyCode.F1))
		{
			// Confirming locks hotkeys, resets the timing tutorial data and reloads the Timming
			// scene behind a fade.
			Singleton<Popup>.Instance.Show("튜토리얼을 다시 보시겠습니까?", "예", "아니오", (index) =>
			{
				if(index==0)
				{
					isHotkey = false;

					TutorialData.Instance.ResetTimmingTutorial();
					Singleton<Fader>.Instance.FadeOut(() =>
					{
						SceneManager.LoadScene("Timming");
					});
				}
			});
		}
	}

	protected override void OnApplyChangeSpeed()
	{
		base.OnApplyChangeSpeed();
		speedText.text = "현재 배속:x" + User.Instance.UserSpeed.ToString("0.0");
	}

	protected override void OnApplyChangeSync()
	{
		base.OnApplyChangeSync();

		string addi = string.Empty;
		if(user.SyncOffset > 0)
		{
			addi = "+";
		}

		musicSyncText.text = string.Format("노래 싱크 : {0}{1}", addi, user.SyncOffset);

		addi = string.Empty;
		if (user.NoteOffset > 0)
		{
			addi = "+";
		}

		noteSyncText.text = string.Format("노트 싱크 : {0}{1}", addi, user.NoteOffset);

        // After the guide, each change moves the visible judge line to User.NoteSyncHeight and
        // restarts its animation, Stop before Play so repeated presses replay it from the start.
        if (!isShowGuide)
        {
            realJudgeLine.transform.localPosition = new Vector3(0f, User.NoteSyncHeight, 0f);
            realJudgeLine.gameObject.SetActive(true);
            realJudgeLine.GetComponent<Animation>().Stop();
            realJudgeLine.GetComponent<Animation>().Play();
        }
	}
}
