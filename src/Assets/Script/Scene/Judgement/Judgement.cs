/*
 * Judges key input against note times and keeps the running score. Setup picks the timing windows
 * and combo cut for the game mode, SetupJudgeLine supplies the lanes, and SetupNote fills each
 * lane's queue and creates a fresh Record. After that, Update runs UserInput, MissCheck and
 * EndJudgeCheck each frame while music is set and no window is showing. Every judgement goes
 * through HitNote, which updates the Record, fires the events and refreshes the UI. Long notes
 * continue in IELongNote after their head hit. Once the end time passes, the Record fills the
 * ResultData and onEndJudge fires.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

using Random = UnityEngine.Random;

public class Judgement : Singleton<Judgement>
{
    /// <summary>
    /// Perfect through Miss run from best to worst, so a test like judge &gt;= cutJudge treats the
    /// cut judge and everything worse as a combo break. Count sizes the per-judge arrays, and None
    /// means no window matched.
    /// </summary>
    public enum JUDGE
    {
        None = -1,
        Perfect = 0,
        Great,
        Good,
        Bad,
        Miss,
        Count
    }

    [SerializeField]
    private ClosetBundle closetBundle;

    [SerializeField]
    private ResultData result;

    [Header("Event")]
    [SerializeField]
    private UnityEvent<JUDGE, int> onHitNote;
    [SerializeField]
    private UnityEvent onMissNote;
    [SerializeField]
    protected UnityEvent onEndJudge;

    /// <summary>
    /// Tracks judge counts, combo, accuracy rate and score for one play, built by SetupNote with
    /// the note count and combo total.
    /// </summary>
    public class Record
    {
        private static readonly double MAX_SCORE = 350_000;

        /// <summary>
        /// Per-judge weight indexed by JUDGE, used for both rate and score: Perfect 10, Great 7,
        /// Good 4, Bad 1, Miss 0.
        /// </summary>
        private static readonly int[] JUDGE_PER_RATE = new int[] {
            10, 7, 4, 1, 0
        };
        private readonly double[] JUDGE_PER_SCORE;

        /// <summary>
        /// Rank thresholds on the rate. The rank is the index of the first value above the rate, so
        /// 90 gives 2 and 100 gives 5.
        /// </summary>
        private static readonly float[] GRADE_VALUE = new float[] {
            75f, 86f, 91f, 97f, 100f, 200f
        };

        private readonly int MAX_NOTE;
        private readonly int MAX_COMBO;

        public int Combo { get; private set; }
        public float Rate { get; private set; }
        public int Score { get; private set; }

        private Dictionary<JUDGE, int> judgeCount;
        private int hitNoteCount;
        private int highCombo;
        private int ratePoint;
        private double scorePoint;
        private JUDGE cutJudge;

        public Record(JUDGE cutJudge, int maxNote, int maxCombo)
        {
            judgeCount = new Dictionary<JUDGE, int>();
            for (JUDGE i = JUDGE.Perfect; i < JUDGE.Count; i++)
            {
                judgeCount[i] = 0;
            }

            MAX_NOTE = maxNote;
            MAX_COMBO = maxCombo;

            hitNoteCount = 0;
            highCombo = 0;
            ratePoint = 0;
            scorePoint = 0;
            Combo = 0;
            Rate = 0f;
            Score = 0;

            // Each note is worth MAX_SCORE / MAX_NOTE, scaled by its weight over 10. For example,
            // 1000 notes give 350 per note, so a Great adds 245 and a Bad 35. Zero notes give zero
            // per note.
            double scoreRatePerNote = MAX_NOTE <= 0 ? 0d : MAX_SCORE / MAX_NOTE;
            JUDGE_PER_SCORE = new double[(int)JUDGE.Count];
            for (int i = 0; i < JUDGE_PER_SCORE.Length; i++)
            {
                JUDGE_PER_SCORE[i] = scoreRatePerNote * (JUDGE_PER_RATE[i] * 0.1f);
            }

            this.cutJudge = cutJudge;
        }

        public void AddJudge(JUDGE judge, JUDGE recordJudge)
        {
            judgeCount[judge]++;
            // Every call counts its judge and moves the combo, including long-note ticks that pass
            // None as recordJudge.
            if (judge >= cutJudge)
            {
                Combo = 0;
            }
            else
            {
                Combo++;
            }

            if (highCombo < Combo)
            {
                highCombo = Combo;
            }

            // Only calls carrying a recordJudge change rate and score, so each note contributes to
            // them once.
            if (recordJudge != JUDGE.None)
            {
                hitNoteCount++;
                ratePoint += JUDGE_PER_RATE[(int)recordJudge];
                float maxPoint = hitNoteCount * JUDGE_PER_RATE[(int)JUDGE.Perfect];
                // Rate is the percentage of possible weight earned, rounded to two decimals. For
                // example, a Perfect and a Great give 17/20, which is 85.00.
                Rate = Mathf.RoundToInt((ratePoint / maxPoint) * 10000f) * 0.01f;

                scorePoint += JUDGE_PER_SCORE[(int)recordJudge];
                // Once the Perfect count reaches the combo total, the score is set to exactly
                // MAX_SCORE, covering any rounding in the per-note values.
                if (judgeCount[JUDGE.Perfect] >= MAX_COMBO)
                {
                    scorePoint = MAX_SCORE;
                }
                Score = Mathf.RoundToInt((float)scorePoint);
            }
        }

        public void SetupResult(ResultData result)
        {
            result.maxCombo = MAX_COMBO;

            result.noteScore.highCombo = highCombo;

            // hitCount sums every judge better than Miss.
            result.noteScore.hitCount = judgeCount.Where(d => d.Key < JUDGE.Miss).Select(d => d.Value).Sum();
            result.noteScore.perfect = judgeCount[JUDGE.Perfect];
            result.noteScore.miss = judgeCount[JUDGE.Miss];
            result.noteScore.great = judgeCount[JUDGE.Great];
            result.noteScore.good = judgeCount[JUDGE.Good];
            result.noteScore.bad = judgeCount[JUDGE.Bad];

            result.isFullCombo = MAX_COMBO <= highCombo;
            
            result.rate = Rate;
            result.score = Score;

            for (int i = 0; i < GRADE_VALUE.Length; i++)
            {
                if (result.rate < GRADE_VALUE[i])
                {
                    result.rank = (RANK)i;
                    break;
                }
            }
        }
    }

    protected Music music;

    private DirectWav hitSource;

    [SerializeField]
    private bool isAutoPlay;

    [SerializeField]
    private bool isPlusMode;

    private bool isShowRate;

    /// <summary>
    /// Multipliers of JUDGE_FRAME_MILLISEC giving each judge's half-window. With OFF mode's 4
    /// frames, Perfect is ±66.68 ms and Miss ±166.7 ms.
    /// </summary>
    private readonly double[] judgeRates = new double[] { 1.0, 1.3, 2.0, 2.3, 2.5 };

    private JudgeLine[] judgeLines;

    private JUDGE[] judgeTypes;

    private Record record;

    protected ComboUI comboUI;
    protected JudgeUI judgeUI;

    protected bool isSetupNote;

    protected int remainingNote;

    private double lastNoteMilliSec;

    private double lastInputMilliSec;

    private int lastHitNoteIndex;

    /// <summary>
    /// Set by AddNoobProCard. A positive percent gives a chance to turn a combo-breaking judge into
    /// Perfect.
    /// </summary>
    private CARD noobProCard = CARD.None;

    protected const double ONE_FRAME_MILLISEC = 16.67;
    private double JUDGE_FRAME_MILLISEC;

    private Dictionary<JUDGE, double> judgeMillSec;
    protected JUDGE cutJudge;

    private double longNoteOffsetTime;

    private float addingRatio = 0f;
    private int noobProPersent = 0;

    protected void Start()
    {
        music = Music.Instance;

        comboUI = Singleton<ComboUI>.Instance;
        judgeUI = Singleton<JudgeUI>.Instance;
        hitSource = Singleton<DirectWav>.Instance;

        judgeTypes = new JUDGE[(int)JUDGE.Count];
        for(int i = 0; i < judgeTypes.Length; i++)
        {
            judgeTypes[i] = (JUDGE)i;
        }

        if(closetBundle.value != null)
        {
            isShowRate = closetBundle.value.isShowRate;
        }
    }

    public void Setup()
    {
        isPlusMode = closetBundle.value.isPlusMode;

        // OFF and AUTO use a 4-frame base with Miss as the cut. PLUS narrows to 2.5 frames and
        // also breaks the combo on Bad. MINUS widens to 5.5 frames.
        switch (closetBundle.value.gameMode)
        {
            case GAMEMODE.OFF:
            case GAMEMODE.AUTO:
                JUDGE_FRAME_MILLISEC = ONE_FRAME_MILLISEC * 4;
                cutJudge = JUDGE.Miss;
                break;
            case GAMEMODE.PLUS:
                JUDGE_FRAME_MILLISEC = ONE_FRAME_MILLISEC * 2.5;
                cutJudge = JUDGE.Bad;
                break;
            case GAMEMODE.MINUS:
                JUDGE_FRAME_MILLISEC = ONE_FRAME_MILLISEC * 5.5;
                cutJudge = JUDGE.Miss;
                break;
        }

        judgeMillSec = new Dictionary<JUDGE, double>();
        for (JUDGE i = JUDGE.Perfect; i < JUDGE.Count; i++)
        {
            judgeMillSec[i] = JUDGE_FRAME_MILLISEC * judgeRates[(int)i];
        }

        // Long-note ticks fire every four notePerMilliSec.
        longNoteOffsetTime = Music.Instance.notePerMilliSec * 4;
    }

    public void SetupJudgeLine(JudgeLine[] judgeLines)
    {
        this.judgeLines = judgeLines;
    }

    public void UpdateJudgeMillSecRate(float ratio)
    {
        // Ratios accumulate across calls and are added to each multiplier as hundredths. For
        // example, two calls of 10 raise Perfect's multiplier from 1.0 to 1.2.
        addingRatio += ratio;
        for (JUDGE i = JUDGE.Perfect; i < JUDGE.Count; i++)
        {
            judgeMillSec[i] = JUDGE_FRAME_MILLISEC * (judgeRates[(int)i] + (addingRatio * 0.01f));
        }
    }

    public void SetupNote(List<Note> notes)
    {
        List<Note> newNote = new List<Note>();

        // The current position in milliseconds, taken from the fraction of samples played times
        // the song length.
        var position = (double)music.currentSample / music.maxSample * (music.maxTime * 1000);

        foreach (Note note in notes)
        {
            // Keeps notes whose head is no more than the Miss window behind the current position
            // and not after endMilliSec, so notes already passed are dropped when starting
            // mid-song.
            if (position - note.data.headMilliSec <= judgeMillSec[JUDGE.Miss] && note.data.headMilliSec <= music.endMilliSec)
            {
                newNote.Add(note);
            }
        }

        notes = newNote;

        foreach (JudgeLine line in judgeLines)
        {
            line.noteList.Clear();
        }

        foreach (Note note in notes)
        {
            NoteData data = note.data;
            judgeLines[data.index].noteList.Enqueue(note);
        }

        int comboCount = 0;
        for (int i = 0; i < notes.Count; i++)
        {
            comboCount += notes[i].comboCount;
        }

        record = new Record(cutJudge, notes.Count, comboCount);

        double maxTime = music.maxTime * 1000;
        // The end time is the latest tail plus the Miss window, capped at the song length. With no
        // notes it stays at -2000 plus the Miss window, so judging ends as soon as the clock
        // reaches that.
        double lastMilliSec = -2000;
        for (int i = 0; i < notes.Count; i++)
        {
            if (lastMilliSec < notes[i].data.tailMilliSec)
            {
                lastMilliSec = notes[i].data.tailMilliSec;
            }
        }
        if (lastMilliSec > maxTime)
        {
            lastNoteMilliSec = maxTime;
        }
        else
        {
            lastNoteMilliSec = lastMilliSec + judgeMillSec[JUDGE.Miss];
        }

        isSetupNote = true;
        remainingNote = notes.Count;

        // A far-past last input time makes the first hit's gap large enough to play the hit sound.
        lastInputMilliSec = -9999;
        lastHitNoteIndex = -1;
    }

    public void SwitchAutoPlay(bool isAutoPlay)
    {
        this.isAutoPlay = isAutoPlay;
    }

    public void SwitchPlusMode(bool isPlusMode)
    {
        this.isPlusMode = isPlusMode;

        closetBundle.value.gameMode = isPlusMode ? GAMEMODE.PLUS : GAMEMODE.OFF;
    }

    public double GetPerfectJudgeMilliSec()
    {
        // Returns 0 if the lookup throws, as before Setup has filled the dictionary.
        try
        {
            return judgeMillSec[JUDGE.Perfect];
        }
        catch (System.Exception)
        {
            return 0;
        }
    }

    protected void Update()
    {
        if (!music.isSetMusic || Windows.isShowing) return;

        UserInput();
        MissCheck();

        EndJudgeCheck();
    }

    protected virtual void HitNote(JUDGE judge, JUDGE recordJudge)
    {
        record.AddJudge(judge, recordJudge);

        if (judge >= cutJudge)
        {
            onMissNote?.Invoke();
        }
        else
        {
            onHitNote?.Invoke(judge, record.Combo);
        }

        comboUI.OnCombo(record.Combo);
        Singleton<GearBase>.Instance.OnScore(record.Score);

        if (isShowRate)
        {
            comboUI.OnRate(record.Rate);
        }

        judgeUI.OnJudge(judge);
    }

    protected virtual JUDGE TryJudge(double noteTime, double ratio = 1d)
    {
        double nowTime = music.currentMilliSec;
        JUDGE judge = JUDGE.None;

        // Walks the judges from best to worst and takes the first window, scaled by ratio, that
        // contains the current time. For example, 80 ms off misses Perfect's 66.68 ms but lands in
        // Great's 86.68 ms. Outside every window the result is None.
        foreach (JUDGE type in judgeTypes)
        {
            double min = noteTime - (judgeMillSec[type] * ratio);
            double max = noteTime + (judgeMillSec[type] * ratio);

            if (min <= nowTime && nowTime <= max)
            {
                judge = type;
                break;
            }
        }

        // None is below every cut, so only a combo-breaking judge can be converted by the noobPro
        // chance, which also activates the card. Auto play then forces Perfect in every case.
        if (judge >= cutJudge && noobProPersent > 0 && Random.value * 100f < noobProPersent)
        {
            judge = JUDGE.Perfect;
            NoteGenerator.Instance.ActiveCard(noobProCard);
        }

        if (isAutoPlay)
        {
            judge = JUDGE.Perfect;
        }

        return judge;
    }

    private IEnumerator IELongNote(Note longNote, JudgeLine line, JUDGE hitJudge, KeyCode key)
    {
        // hitCount is the number of ticks left after the head. While held, a tick fires at each
        // interval or at the tail, and PLUS mode holds back one tick for the release. Releasing
        // within the tail window (1.6x in PLUS) awards all remaining ticks, the last one carrying
        // the head's judge; releasing outside it is a Miss. Holding past the tail plus two Miss
        // windows is also a Miss. Paused frames skip every check, and the note is always removed
        // from the remaining count at the end.
        int hitCount = longNote.comboCount - 1;

        double startTime = longNote.data.headMilliSec;
        double tailMilliSec = longNote.data.tailMilliSec;
        double nextHitTime = startTime + longNoteOffsetTime;
        double lastMilliSec = tailMilliSec + (judgeMillSec[JUDGE.Miss] * 2);
        int lastPressHitCount = isPlusMode ? 1 : 0;

        while (hitCount > 0)
        {
            if (!Generator.isPauseGame)
            {
                var currentMilliSec = music.currentMilliSec;
                if (hitCount > lastPressHitCount)
                {
                    if (currentMilliSec >= tailMilliSec || currentMilliSec >= nextHitTime)
                    {
                        hitCount--;
                        nextHitTime += longNoteOffsetTime;
                        HitNote(JUDGE.Perfect, hitCount <= 0 ? hitJudge : JUDGE.None);
                        line.HitEffect();
                    }
                }

                bool isRelease = false;
                if(isAutoPlay && tailMilliSec <= currentMilliSec)
                {
                    isRelease = true;
                }
                else if(!isAutoPlay)
                {
                    isRelease = !Input.GetKey(key);
                }

                if (isRelease)
                {
                    if (TryJudge(tailMilliSec, isPlusMode ? 1.6f : 1f) == JUDGE.None)
                    {
                        HitNote(JUDGE.Miss, JUDGE.Miss);
                        longNote.OneAwayLongNote();
                    }
                    else
                    {
                        for(int i = 0; i < hitCount; i++)
                        {
                            HitNote(JUDGE.Perfect, i == hitCount - 1 ? hitJudge : JUDGE.None);
                        }

                        line.HitEffect();
                        longNote.HitEnd();
                    }
                    break;
                }

                if (currentMilliSec > lastMilliSec)
                {
                    HitNote(JUDGE.Miss, JUDGE.Miss);
                    break;
                }
            }

            yield return null;
        }

        RemoveRemaining(longNote);
    }

    protected void UserInput()
    {
        double nowMilliSec = music.currentMilliSec;

        for (int i = 0; i < judgeLines.Length; i++)
        {
            JudgeLine line = judgeLines[i];

            // The lane light and toggle follow the held key; in auto play they stay off.
            line.Press(!isAutoPlay && Input.GetKey(line.mainKey));

            if (line.noteList.Count > 0)
            {
                bool isInput = false;
                // Only the front note of each lane is judged. Auto play fires once its head time
                // arrives; otherwise a key-down fires it, and a press outside every window leaves
                // the note queued.
                double targetTime = line.noteList.Peek().data.headMilliSec;

                if(isAutoPlay && targetTime <= nowMilliSec)
                {
                    isInput = true;
                }
                else if(!isAutoPlay)
                {
                    isInput = Input.GetKeyDown(line.mainKey);
                }

                if (isInput)
                {
                    Note note = line.noteList.Peek();
                    JUDGE validJudge = TryJudge(targetTime);
                    if (validJudge != JUDGE.None)
                    {
                        bool isNotLongNote = note.data.type == NOTE.Single;
                        note = line.noteList.Dequeue();

                        // A combo-breaking judge is counted and recorded at once, and the note
                        // fails and leaves the queue.
                        if (validJudge >= cutJudge)
                        {
                            HitNote(validJudge, validJudge);

                            note.HitFail();
                            RemoveRemaining(note);
                        }
                        else
                        {
                            // The hit sound plays only when noteIndex is not below the last hit's,
                            // and at least 70 ms have passed for the same index or 30 ms for a
                            // different one. The last input time updates on every successful hit.
                            bool isSameIndex = lastHitNoteIndex == note.noteIndex;
                            float time = Mathf.Abs((float)(nowMilliSec - lastInputMilliSec));

                            if(note.noteIndex >= lastHitNoteIndex)
                            {
                                if ((isSameIndex && time >= 70f) || (!isSameIndex && time >= 30f))
                                {
                                    hitSource.Play();
                                }

                                lastHitNoteIndex = note.noteIndex;
                            }
                            lastInputMilliSec = nowMilliSec;

                            // A long note's head moves the combo but not rate or score; its judge
                            // is recorded by the final tick in IELongNote.
                            HitNote(validJudge, isNotLongNote ? validJudge : JUDGE.None);

                            note.HitSuccess();
                            line.HitEffect();

                            if (isNotLongNote)
                            {
                                RemoveRemaining(note);
                            }
                            else
                            {
                                StartCoroutine(IELongNote(note, line, validJudge, line.mainKey));
                            }
                        }
                    }
                }
            }
        }
    }

    protected void MissCheck()
    {
        for (int i = 0; i < judgeLines.Length; i++)
        {
            if (judgeLines[i].noteList.Count > 0)
            {
                JudgeLine line = judgeLines[i];
                Note note = line.noteList.Peek();
                var targetTime = note.data.headMilliSec;
                // A front note more than the Miss window late is dequeued as a miss, at most one
                // per lane per frame. A long note missed this way never starts its coroutine.
                if (music.currentMilliSec - targetTime > judgeMillSec[JUDGE.Miss])
                {
                    note = line.noteList.Dequeue();

                    note.HitFail();
                    HitNote(JUDGE.Miss, JUDGE.Miss);
                    RemoveRemaining(note);
                }
            }
        }
    }

    protected void EndJudgeCheck()
    {
        if (!isSetupNote) return;

        // Runs once; clearing isSetupNote stops repeats until the next SetupNote.
        if(lastNoteMilliSec <= music.currentMilliSec)
        {
            isSetupNote = false;

            record.SetupResult(result);
            
            onEndJudge?.Invoke();
        }
    }

    private void RemoveRemaining(Note note)
    {
        // When the last remaining note resolves, the end time moves to its tail for a long note or
        // its head for a single note. EndJudgeCheck then finishes once the clock reaches that time
        // instead of the Miss-padded one.
        remainingNote--;
        if (remainingNote <= 0)
        {
            if(note.type == NOTE.Long)
            {
                lastNoteMilliSec = note.data.tailMilliSec;
            }
            else if (note.type == NOTE.Single)
            {
                lastNoteMilliSec = note.data.headMilliSec;
            }
        }
    }

    public void AddNoobProCard(CARD noobProCard, int noobProPersent)
    {
        this.noobProCard = noobProCard;
        this.noobProPersent = noobProPersent;
    }
}
