/*
 * Runs the play scene. StartGenerator replaces the placeholder gear with the prefabs for the
 * closet skin, wires the buttons to the judge lines and loads the audio, and the load callback
 * starts IEStartGame. That coroutine builds the notes, applies cards and speed, and prepares story
 * HP and boss skills. After a one-second wait it hands the notes to Judgement and starts the
 * music. While isPlaying is set, Update handles scrolling, pause and the two story skills.
 * Judgement reports back through OnEndJudge and OnMissNote, which record the result and leave the
 * scene; isGameOver stops the end from being handled twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

// 플레이 씬의 시작: 선택한 곡의 채보와 기어, 카드를 준비하고 곡을 재생합니다.
public class NoteGenerator : Generator
{
    /// <summary>
    /// Set in Awake; each new scene instance overwrites it.
    /// </summary>
    public static NoteGenerator Instance { get; private set; }
    /// <summary>
    /// Raised by SwitchPause when the game pauses and when it resumes.
    /// </summary>
    public event Action onPauseGame;
    public event Action onUnpauseGame;

    [Header("Gear")]
    [SerializeField] private Transform gearBackPivot = null;
    [SerializeField] private GearBack gearBack = null;
    [SerializeField] private Transform gearBasePivot = null;
    [SerializeField] private GearBase gearBase = null;
    [SerializeField] private Judgement judgement = null;
    [SerializeField] private HpBar hpBar = null;

    [Header("UI")]
    [SerializeField] private GameObject pausePanel = null;
    [SerializeField] private TMP_Text pauseText = null;
    [SerializeField] private TMP_Text cardText = null;

    [Header("Story")]
    [SerializeField] private BossSkillActive bossSkill = null;
    [SerializeField] private BurgerSkill burgerSkill = null;
    [SerializeField] private JururuBlind jururuBlind = null;
    [SerializeField] private LilpaSkill lilpaSkill = null;
    [SerializeField] private BurgerCardPanel burgerCardPanel = null;
    [SerializeField] private CardSeEffect cardSePrefab = null;

    // 스토리 모드에서 미스 한 번에 깎이는 체력
    private const int MISS_DAMAGE = 10;
    /// <summary>
    /// READY_TIME is the pause between setup and the music starting. The other two are the waits
    /// before fading out after a normal end and after a story defeat.
    /// </summary>
    private const float READY_TIME = 1f;
    private const float END_WAIT_TIME = 2f;
    private const float GAME_OVER_TIME = 3f;

    private MusicBundle bundle;
    private List<Card> cards = new List<Card>();
    private STORY_CATEGORY member = STORY_CATEGORY.DontShow;
    /// <summary>
    /// Tail time of the last note. The story skill thresholds are thirds of this value.
    /// </summary>
    private double lastNoteMilliSec;
    /// <summary>
    /// Number of story skills fired so far, from 0 to 2.
    /// </summary>
    private int skillStep;
    /// <summary>
    /// Gates Update. It becomes true only once the music starts and false again at the end or on
    /// game over.
    /// </summary>
    private bool isPlaying;
    private bool isGameOver;

    /// <summary>
    /// `new` hides the base Awake, so the base setup runs only through this explicit call.
    /// </summary>
    protected new void Awake()
    {
        Instance = this;
        base.Awake();
    }

    protected override void StartGenerator()
    {
        Fader.Instance.FadeIn();

        // 기어 설정
        Destroy(gearBack.gameObject);
        Destroy(gearBase.gameObject);

        // Destroy takes effect at the end of the frame, while the skin's prefabs are created under
        // the same pivots.
        var gear = BundlePackage.resourceBundle.GetGearBundle(BundlePackage.closet.skinType);
        gearBack = Instantiate(gear.gearBack, gearBackPivot);
        gearBase = Instantiate(gear.gearBase, gearBasePivot);

        // Each judge line gets the button at its index, and then Judgement receives the new lines.
        gearBack.SetupButtons(gearBase.GetGearButtons());
        judgement.SetupJudgeLine(gearBack.GetJudgeLines());
        judgement.SwitchAutoPlay(BundlePackage.closet.gameMode == GAMEMODE.AUTO);

        hpBar.gameObject.SetActive(user.isStoryMode);

        bundle = user.selectedBundle;
        bundle.UpdateHidden();
        // Nothing starts until the clip has loaded; the callback then launches IEStartGame.
        bundle.LoadAudioClip(() => StartCoroutine(IEStartGame()));
    }

    private IEnumerator IEStartGame()
    {
        // 새 기어의 판정선이 Start로 준비되도록 한 프레임 기다립니다.
        yield return null;

        // The notes must exist before the speed is applied and before lastNoteMilliSec is read
        // from noteList.
        SetupGenerator(bundle);
        ApplyCards();
        OnApplyChangeSpeed();

        // Uses the tail time rather than the head, so a long note counts up to its end.
        lastNoteMilliSec = noteList.Max(note => note.data.tailMilliSec);
        if (user.isStoryMode)
        {
            var story = BundlePackage.storyBundle.value;
            hpBar.UpdateHp(story.hp, story.maxHp);

            member = BundlePackage.storyBundle.GetCurrentStage().category;
            // Only ISEDOL and WAKGOOD stages prepare the boss skill here. Other members act only
            // through ActiveStorySkill.
            if (member == STORY_CATEGORY.ISEDOL || member == STORY_CATEGORY.WAKGOOD)
            {
                bossSkill.SetupBossSkill(member);
            }
        }

        yield return new WaitForSeconds(READY_TIME);

        // Judgement gets the notes just before playback, so judging and audio start in the same
        // frame.
        judgement.SetupNote(noteList);
        music.OnPlayMusic();
        isPlaying = true;
    }

    private void ApplyCards()
    {
        // Story mode uses the run's cards. Other modes use the equipped cards only if the closet
        // allows equipping for this bundle's mode; otherwise the list stays empty.
        List<HaveCard> haveCards = new List<HaveCard>();
        if (user.isStoryMode)
        {
            haveCards = BundlePackage.storyBundle.value.haveCards;
        }
        else if (BundlePackage.closet.IsEquipMode(bundle.mode))
        {
            haveCards = BundlePackage.closet.equipCard;
        }

        foreach (HaveCard haveCard in haveCards)
        {
            // Each owned card is looked up by id and level. Tree scales the judge windows, Snail
            // goes to AddNoobProCard, and other ids are only stored for ActiveCard.
            Card card = BundlePackage.resourceBundle.GetCard(haveCard.id, haveCard.level);
            cards.Add(card);

            switch (card.id)
            {
                case CARD.Tree:
                    judgement.UpdateJudgeMillSecRate(card.value);
                    break;
                case CARD.Snail:
                    judgement.AddNoobProCard(card.id, card.value);
                    break;
            }
        }
    }

    public void ActiveCard(CARD id)
    {
        // Takes the first stored card with this id to show its name, level and sound.
        Card card = cards.Find(c => c.id == id);
        cardText.text = $"{card.id} Lv.{card.level}";
        Instantiate(cardSePrefab).SetSE(card.sound, 1f);
    }

    protected void Update()
    {
        if (!isPlaying)
        {
            return;
        }

        // Checked before the pause return, so Escape can also end a pause.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SwitchPause(!isPauseGame);
        }

        if (isPauseGame)
        {
            return;
        }

        SetPositionForce();
        ShowingNote();
        ChangeSpeed();

        // Skills fire at one third and two thirds of the last note time. With the last note at
        // 90000 ms, they fire at 30000 ms (step 0) and 60000 ms (step 1).
        if (user.isStoryMode && skillStep < 2 && music.currentMilliSec >= lastNoteMilliSec * (skillStep + 1) / 3.0)
        {
            // The post-increment makes isFirst true only for step 0, and after step 1 the step < 2
            // check stops a third skill.
            ActiveStorySkill(skillStep++ == 0);
        }
    }

    private void SwitchPause(bool isPause)
    {
        // Pausing halts the audio, and isPauseGame also keeps Update from moving notes.
        isPauseGame = isPause;
        if (isPause)
        {
            music.audio.Pause();
            // Registering the panel with Windows makes Windows.isShowing true while the game is
            // paused.
            Windows.Show(pausePanel);
            pauseText.text = "일시정지\nESC: 계속하기";
            onPauseGame?.Invoke();
        }
        else
        {
            pausePanel.SetActive(false);
            // Play resumes from the paused sample position, so currentMilliSec continues from
            // where it stopped.
            music.audio.Play();
            onUnpauseGame?.Invoke();
        }
    }

    // 곡의 1/3, 2/3 지점에서 스테이지 멤버의 스킬이 나옵니다.
    private void ActiveStorySkill(bool isFirst)
    {
        switch (member)
        {
            case STORY_CATEGORY.ISEDOL:
            case STORY_CATEGORY.WAKGOOD:
                // The boss skill receives false at the first third and true at the second.
                bossSkill.ActiveSkill(!isFirst);
                break;
            // The burger effect runs only at the first third; the second does nothing for this
            // member.
            case STORY_CATEGORY.JINGBURGER:
                if (isFirst)
                {
                    burgerSkill.PlayFx();
                    burgerSkill.PlayAudio();
                    burgerCardPanel.UpdateCardPanel();
                }
                break;
            case STORY_CATEGORY.JURURU:
                if (isFirst) jururuBlind.StartBlind();
                else jururuBlind.EndBlind();
                break;
            case STORY_CATEGORY.LILPA:
                if (isFirst) lilpaSkill.StartLilpa();
                else lilpaSkill.EndLilpa();
                break;
        }
    }

    public void OnEndJudge()
    {
        // After a game over, the end report is ignored so that the Result scene doesn't replace
        // the defeat scene load.
        if (isGameOver)
        {
            return;
        }

        isPlaying = false;

        var closet = BundlePackage.closet;
        var result = BundlePackage.resultData;
        bool isPlus = closet.isPlusMode;
        // Free play in equip mode records only the equip play. Every other case, story mode
        // included, records the full result.
        if (!user.isStoryMode && closet.IsEquipMode(bundle.mode))
        {
            BundlePackage.userRecord.OnRecordEquip(isPlus);
        }
        else
        {
            BundlePackage.userRecord.OnRecord(result, isPlus);
        }

        if (result.isFullCombo)
        {
            GearEffecter.Instance.OnFullCombo();
        }
        if (result.isNewScore)
        {
            GearEffecter.Instance.OnNewScore();
        }

        StartCoroutine(IELoadScene(END_WAIT_TIME, "Result"));
    }

    public void OnMissNote()
    {
        if (!user.isStoryMode || isGameOver)
        {
            return;
        }

        var story = BundlePackage.storyBundle.value;
        // Clamped to 0..maxHp, so an hp of 5 minus 10 gives 0, which ends the run.
        story.hp = Mathf.Clamp(story.hp - MISS_DAMAGE, 0, story.maxHp);
        hpBar.UpdateHp(story.hp, story.maxHp);

        if (story.hp > 0)
        {
            return;
        }

        // Stops Update and Judgement so that no further misses or end reports arrive.
        isGameOver = true;
        isPlaying = false;
        judgement.enabled = false;
        GearEffecter.Instance.OnGameOver();
        BundlePackage.userRecord.OnFailRecord(BundlePackage.closet.isPlusMode);

        // The defeat is saved with one life fewer and HP refilled for the next attempt.
        BundlePackage.storyBundle.StoryDefeat();
        story.isBeforeFail = true;
        story.musicState = MUSIC_STATE.Fail;
        story.life--;
        story.hp = story.maxHp;
        BundlePackage.storyBundle.SaveStory();

        // When no lives remain, story mode ends and the game returns to Main instead of StoryMain.
        user.isStoryMode = story.life > 0;
        StartCoroutine(IELoadScene(GAME_OVER_TIME, user.isStoryMode ? "StoryMain" : "Main"));
    }

    private IEnumerator IELoadScene(float waitTime, string scene)
    {
        yield return new WaitForSeconds(waitTime);

        // The scene loads only after the fade-out finishes.
        Fader.Instance.FadeOut(() => SceneManager.LoadScene(scene));
    }
}
