/*
 * Plays the stage-progress screen between story stages. Below story level 15 it lays out one panel
 * per stage with member sprites and animates the stage just cleared with two voices. It then grows
 * a progress line and starts the next stage's panel. At level 15 or above it hides the stage
 * panels and the line, and shows only the hidden panel with a questioning caption. The caller can
 * yield on StartFlow; it ends only after the fader's fade-out callback fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StageFlower : MonoBehaviour
{
    [SerializeField] TMP_Text nextText;
    [SerializeField] Image backLine;
    [SerializeField] Sprite[] memberSprites;
    [SerializeField] StageFlowPanel[] flowPanels;
    [SerializeField] StageFlowPanel hiddenPanel;
    [SerializeField] StoryBundle bundle;

    [Header("Voice")]
    [SerializeField] AudioSource wakgoodVoice;
    [SerializeField] AudioSource memberVoice;

    public IEnumerator StartFlow()
    {
        // The line fills in thirds, from the previous stage to the current one. For example,
        // stageIndex 2 gives 1/3 to 2/3, and stageIndex 0 clamps the start to 0 with a target of
        // 0.
        float current = Mathf.Clamp((bundle.stageIndex - 1) / 3f, 0f, 1f);
        float destination = Mathf.Clamp((bundle.stageIndex / 3f), 0f, 1f);
        backLine.fillAmount = current;

        yield return new WaitForSeconds(1f);

        int currentStage = bundle.stageIndex;
        hiddenPanel.gameObject.SetActive(false);
        Fader.Instance.FadeIn();

        #region NormalMode
        if (bundle.value.storyLevel < 15)
        {
            for (int i = 0; i < flowPanels.Length; i++)
            {
                // Stages are read by panel index, so stages must hold at least as many entries as
                // flowPanels.
                Stage stage = bundle.value.stages[i];
                // Panels before the current stage are set up as already defeated.
                bool isDefeat = i < currentStage;

                Sprite normalSprite = GetMemberSprite(stage.category, false);
                Sprite clearSprite = GetMemberSprite(stage.category, true);
                flowPanels[i].Setup(normalSprite, clearSprite, isDefeat);
            }

            nextText.text = "NEXT STAGE";

            // 클리어 보이스
            if(currentStage > 0)
            {
                // Stages cleared earlier go straight to their defeated state. The one just cleared
                // (currentStage - 1) only has its blind lifted so its clear can be animated next.
                for (int i = 0; i < currentStage - 1; i++)
                {
                    flowPanels[i].Defeat();
                }

                flowPanels[currentStage - 1].SwitchBlind(false);
            }
                
            if(currentStage > 0)
            {
                yield return new WaitForSeconds(1f);
                flowPanels[currentStage - 1].OnClear();
                wakgoodVoice.Play();
                yield return new WaitForSeconds(1f);
                Stage stage = bundle.value.stages[currentStage - 1];
                // The voice key is the member's key followed by 09.
                memberVoice.clip = BundlePackage.resourceBundle.GetVoice($"{MemberConvert.ToKey(stage.category)}09");
                memberVoice.Play();
                yield return new WaitForSeconds(1.2f);

                // The line grows only while the story bundle's stageIndex is below 12; from 12 on,
                // a short pause takes its place.
                if(BundlePackage.storyBundle.stageIndex < 12)
                {
                    while (true)
                    {
                        // The line fills at 0.3 per second, so one third takes about 1.1 seconds.
                        current = Mathf.MoveTowards(current, destination, 0.3f * Time.deltaTime);
                        backLine.fillAmount = current;

                        // MoveTowards stops exactly on destination, so this check ends the loop on
                        // the final step.
                        if (current >= destination)
                            break;

                        yield return null;
                    }
                }
                else
                {
                    yield return new WaitForSeconds(0.3f);
                }
            }
            else
            {
                yield return new WaitForSeconds(1f);
            }

            // 현재 스테이지 시작
            if (currentStage < flowPanels.Length)
                flowPanels[currentStage].OnStart();
        }
        #endregion
        #region HardMode
        else
        {
            for (int i = 0; i < flowPanels.Length; i++)
            {
                flowPanels[i].gameObject.SetActive(false);
            }

            hiddenPanel.gameObject.SetActive(true);
            backLine.gameObject.SetActive(false);
            // Null sprites are passed because the hidden panel shows no member images.
            hiddenPanel.Setup(null, null, false);

            nextText.text = "NEXT STAGE?";
            yield return new WaitForSeconds(1.5f);
            hiddenPanel.OnStart();
            
        }
        #endregion

        yield return new WaitForSeconds(1.5f);
        bool isEndFade = false;
        Fader.Instance.FadeOut(() =>
        {
            isEndFade = true;
        });

        while (!isEndFade)
            yield return null;
    }

    /// <summary>
    /// Looks up a sprite by name: "f" plus the member key plus "02" when cleared or "01" otherwise.
    /// Returns null if no sprite has that name.
    /// </summary>
    private Sprite GetMemberSprite(STORY_CATEGORY member, bool isClear)
    {
        string spriteName = $"f{MemberConvert.ToKey(member)}{(isClear ? "02" : "01")}";

        for (int i = 0; i < memberSprites.Length; i++)
        {
            if (memberSprites[i].name == spriteName)
                return memberSprites[i];
        }

        return null;
    }
}
