/*
 * Runs the result scene. Start plays the selected song's preview video and audio, then starts
 * IEResultProcess. That coroutine fades in and reveals the song info, then the nine stat rows one
 * at a time. Next it shows their differences from the previous best, the record marks, the rank
 * and the comment, all paced by fixed waits. It then clears resultData and hands off, in story
 * mode, to IEStoryClear for the story dialog, an optional card pick and a save. Otherwise it goes
 * straight to IESubmit, which waits for Enter to leave or Tab to open the song's video URL.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResultManager : MonoBehaviour
{
    [Header("Data")]
    [SerializeField] StoryTalker talkerPrefab;
    [SerializeField] ResultData resultData;

    [Header("Result")]
    [SerializeField] ResultMusicInfo resultMusicInfo;
    [SerializeField] ResultRank rank;
    [SerializeField] ResultCommant commant;

    [Header("Audio")]
    [SerializeField] AudioSource submitAudio;

    [Header("Content")]
    [SerializeField] GameObject urlPanel;
    [SerializeField] GameObject submitPanel;
    [SerializeField] ResultScore[] scores;

    /// <summary>
    /// Both are taken from this same object in Start, so that object needs a VideoPlayer and an
    /// AudioSource.
    /// </summary>
    private UnityEngine.Video.VideoPlayer video;
    private AudioSource audio;

    void Start()
    {
        video = GetComponent<UnityEngine.Video.VideoPlayer>();
        audio = GetComponent<AudioSource>();
        urlPanel.SetActive(false);
        submitPanel.SetActive(false);

        video.url = User.Instance.selectedBundle.previewUrl;
        video.Play();
        audio.Play();

        StartCoroutine(IEResultProcess());
    }

    IEnumerator IEResultProcess()
    {
        // Whatever their names, these wait 0.1, 0.35 and 0.75 seconds. Each is created once and
        // reused by every yield below.
        var flipSecond = new WaitForSeconds(0.1f);
        var halfSecond = new WaitForSeconds(0.35f);
        var oneSecond = new WaitForSeconds(0.75f);

        yield return oneSecond;

        Fader.Instance.FadeIn();
        yield return halfSecond;

        resultMusicInfo.Setup(User.Instance.selectedBundle);
        yield return halfSecond;

        #region SetupResult

        // The previous best held in resultData is set beside this play's values in the same
        // CompareScore shape so the two can be subtracted.
        CompareScore oldHighScore = resultData.oldHighScore;
        CompareScore currentScore = resultData.ConvertCompare();

        // combo
        scores[0].Setup(currentScore.noteScore.highCombo.ToString("#,##0"));
        yield return flipSecond;
        // hit
        scores[1].Setup(currentScore.noteScore.hitCount.ToString("#,##0"));
        yield return flipSecond;
        // perfect
        scores[2].Setup(currentScore.noteScore.perfect.ToString("#,##0"));
        yield return flipSecond;
        // great
        scores[3].Setup(currentScore.noteScore.great.ToString("#,##0"));
        yield return flipSecond;
        // good
        scores[4].Setup(currentScore.noteScore.good.ToString("#,##0"));
        yield return flipSecond;
        // bad
        scores[5].Setup(currentScore.noteScore.bad.ToString("#,##0"));
        yield return flipSecond;
        // miss
        scores[6].Setup(currentScore.noteScore.miss.ToString("#,##0"));
        yield return flipSecond;
        // rate
        scores[7].Setup(currentScore.rate.ToString("F2") + '%');
        yield return flipSecond;
        // score
        scores[8].Setup(currentScore.score.ToString("#,##0"));
        yield return flipSecond;

        // Subtraction gives a per-field change, where a positive value means this play was higher.
        // For example, 3 misses now against 5 before gives -2, which the miss row shows as a green
        // "▼ 2" because that row is reversed.
        var compareScore = currentScore - oldHighScore;

        // combo
        scores[0].ShowIncrese(Compare(compareScore.noteScore.highCombo), Mathf.Abs(compareScore.noteScore.highCombo).ToString("#,##0"));
        // hit
        scores[1].ShowIncrese(Compare(compareScore.noteScore.hitCount), Mathf.Abs(compareScore.noteScore.hitCount).ToString("#,##0"));
        // perfect
        scores[2].ShowIncrese(Compare(compareScore.noteScore.perfect), Mathf.Abs(compareScore.noteScore.perfect).ToString("#,##0"));
        // great
        scores[3].ShowIncrese(Compare(compareScore.noteScore.great), Mathf.Abs(compareScore.noteScore.great).ToString("#,##0"));
        // good
        scores[4].ShowIncrese(Compare(compareScore.noteScore.good), Mathf.Abs(compareScore.noteScore.good).ToString("#,##0"));
        // bad
        scores[5].ShowIncrese(Compare(compareScore.noteScore.bad), Mathf.Abs(compareScore.noteScore.bad).ToString("#,##0"), BundlePackage.closet.isPlusMode);
        // miss
        scores[6].ShowIncrese(Compare(compareScore.noteScore.miss), Mathf.Abs(compareScore.noteScore.miss).ToString("#,##0"), true);
        // rate
        scores[7].ShowIncrese(Compare(compareScore.rate), Mathf.Abs(compareScore.rate).ToString("F2") + '%');
        // Bad is color-reversed only in plus mode and miss always is; the score row gets no
        // difference, only the possible NEW mark below.
        yield return halfSecond;

        if(resultData.isNewRate)
            scores[7].ShowNew();
        if(resultData.isNewScore)
            scores[8].ShowNew();

        #endregion

        yield return halfSecond;

        rank.Show(resultData.rank);
        yield return oneSecond;

        commant.Show(resultData.rank);
        yield return halfSecond;

        // Clearing happens only after every value has been displayed; resultData is not read again
        // after this point.
        resultData.AutoClear();

        if (User.Instance.isStoryMode)
        {
            StartCoroutine(IEStoryClear());
        }
        else
            StartCoroutine(IESubmit());
    }

    /// <summary>
    /// Maps a difference to its sign; integer differences widen to float on the way in, and exactly
    /// 0 is Equal.
    /// </summary>
    NUMSIGN Compare(float value)
    {
        if (value == 0f)
            return NUMSIGN.Equal;
        if (value < 0f)
            return NUMSIGN.Minus;
        return NUMSIGN.Plus;
    }

    IEnumerator IEStoryClear()
    {
        yield return new WaitForSeconds(1f);

        StoryTalker talker = Instantiate(talkerPrefab);
        bool isEndStory = false;

        // Called before the talker is set up, and the dialog's end callback sets isEndStory to
        // finish the wait below.
        BundlePackage.storyBundle.StoryWin();
        talker.SetupStory(false, false, () =>
        {
            isEndStory = true;
        });
        yield return new WaitForEndOfFrame();

        talker.StartStory();
        while (!isEndStory)
            yield return null;

        yield return new WaitForSeconds(0.2f);

        bool isSelectCard = false;
        // Subscribed to the static event before the card scene loads, so a selection made there
        // ends the wait.
        CardSelector.onEndSelect += () =>
        {
            isSelectCard = true;
        };
        Destroy(talker.gameObject);

        // A card pick happens only when the story level is below 15 and the difficulty is below
        // Hell. Otherwise the additive scene is never loaded and isSelectCard is not waited on.
        if(BundlePackage.storyBundle.value.storyLevel < 15 && BundlePackage.storyBundle.value.difficult < STORY_DIFFICULT.Hell)
        {
            // One card is picked. The scene is loaded additively so this scene and this coroutine
            // keep running underneath while it is open.
            CardSelector.pickCount = 1;

            SceneManager.LoadSceneAsync("SelectCard", LoadSceneMode.Additive);
            while (!isSelectCard)
                yield return null;
        }

        //  저장
        if (User.Instance.isStoryMode)
        {
            BundlePackage.storyBundle.GetCurrentStage();
            BundlePackage.storyBundle.value.isBeforeFail = false;

            // The clear state and the cleared before-fail flag are set before SaveStory so the
            // save includes them.
            BundlePackage.storyBundle.value.musicState = MUSIC_STATE.Clear;

            BundlePackage.storyBundle.SaveStory();
        }

        yield return new WaitForSeconds(0.2f);

        StartCoroutine(IESubmit());
    }

    /// <summary>
    /// Polls every frame until Enter is pressed; all input is ignored while Windows.isShowing is
    /// set.
    /// </summary>
    IEnumerator IESubmit()
    {
        urlPanel.SetActive(true);
        submitPanel.SetActive(true);

        while (true)
        {
            if (!Windows.isShowing)
            {
                if (Input.GetKeyDown(KeyCode.Return))
                {
                    submitAudio.Play();
                    // The scene changes only when the fade-out finishes, going to StoryMain in
                    // story mode and to Main otherwise.
                    Fader.Instance.FadeOut(() =>
                    {
                        if (User.Instance.isStoryMode)
                        {
                            SceneManager.LoadScene("StoryMain");
                        }
                        else
                            SceneManager.LoadScene("Main");
                    });
                    // break ends the polling at once, so further key presses during the fade do
                    // nothing.
                    break;
                }
                else if (Input.GetKeyDown(KeyCode.Tab))
                {
                    string url = User.Instance.selectedBundle.info.url;
                    // A popup reports a missing video URL when the bundle has none.
                    if (string.IsNullOrEmpty(url))
                    {
                        Popup.Instance.Show("동영상 URL이 존재하지 않습니다.");
                    }
                    else
                    {
                        Application.OpenURL(url);
                    }
                }
            }

            yield return null;
        }
    }
}
