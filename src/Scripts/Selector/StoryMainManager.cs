/*
 * Drives the story hub scene as one coroutine. It reads the saved story state and plays a talk
 * that depends on the last result: the invite for a new story, or a talk after a failure. After a
 * clear, it advances the level instead. When the last level is passed, it plays the ending talk,
 * records the clear and loads the Ending scene. Otherwise it resets the music state, plays and
 * saves the main talk, runs the stage flow, then loads the Game scene with the current stage's
 * song in the mode for that level.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

// 스토리 메인 씬의 시작: 지난 곡의 결과로 이야기를 진행하고, 진행도를 보여준 뒤 현재 스테이지의 곡을 플레이합니다.
public class StoryMainManager : MonoBehaviour
{
    [SerializeField] StageFlower flower;
    [SerializeField] StoryTalker talker;

    IEnumerator Start()
    {
        StoryBundle story = BundlePackage.storyBundle;
        StorySaveData value = story.value;
        MODE[] modes = story.GetModes(value.difficult);

        // A negative level marks a story not started yet; after the invite talk it begins at level
        // 0.
        if (value.storyLevel < 0)
        {
            story.StoryInvite();
            yield return Talk();
            value.storyLevel = 0;
        }
        else if (value.musicState == MUSIC_STATE.Clear)
        {
            // 다음 레벨 (곡이 없는 레벨은 건너뜀)
            do
            {
                // Levels whose mode is MODE.None have no song and are skipped. Example: with modes
                // [A, None, B], level 0 goes to 2; from level 2 it goes to 3, past the end, so the
                // story is cleared.
                value.storyLevel++;
            } while (value.storyLevel < modes.Length && modes[value.storyLevel] == MODE.None);

            if (value.storyLevel >= modes.Length)
            {
                story.StoryClear();
                yield return Talk();

                story.SaveStory();
                BundlePackage.userRecord.storyClearCount++;
                BundlePackage.userRecord.Save();
                User.Instance.isStoryMode = false;
                SceneManager.LoadScene("Ending");
                yield break;
            }
        }
        else if (value.musicState == MUSIC_STATE.Fail)
        {
            yield return Talk();
        }

        // The result is reset before the main talk and save, so the same result is not handled
        // again on the next visit.
        value.musicState = MUSIC_STATE.None;
        story.StoryMain();
        yield return Talk();
        story.SaveStory();

        yield return flower.StartFlow();

        // The song is the bundle whose rootFileName equals the current stage's readyList entry at
        // story.waveIndex.
        PlayMusicBundle bundle = System.Array.Find(BundlePackage.allBundles, b => b.rootFileName == story.GetCurrentStage().readyList[story.waveIndex]);
        bundle.ChangeMode(modes[value.storyLevel]);
        User.Instance.selectedBundle = bundle;
        SceneManager.LoadScene("Game");
    }

    /// <summary>
    /// Waits by checking once a frame until the talker's end callback sets the flag; neither fade
    /// in nor fade out is asked for.
    /// </summary>
    IEnumerator Talk()
    {
        bool isEnd = false;
        talker.SetupStory(false, false, () => isEnd = true);
        talker.StartStory();
        while (!isEnd)
            yield return null;
    }
}
