/*
 * Shows a boss's skill cut-in during play. SetupBossSkill picks the boss portrait, room background
 * and skill voice. ActiveSkill plays the voice and one of two animations. OnJammer, called from
 * the timeline, stops the voice and starts the jammer sound and particles. Pause events from the
 * note generator freeze both animations and pause only the voices that were playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossSkillActive : MonoBehaviour
{
    [SerializeField] Image bossImage;
    [SerializeField] Image bossRoomImage;
    [SerializeField] AudioSource memberVoice;
    [SerializeField] AudioSource jammerVoice;
    [SerializeField] ParticleSystem jammerFx;
    [SerializeField] Animation anim;

    /// <summary>
    /// These record which voices were playing at pause, so unpause resumes only those.
    /// </summary>
    bool isPlayingBossVoice;
    bool isPlayingJammerVoice;

    void Start()
    {
        NoteGenerator.Instance.onPauseGame += OnPauseGame;
        NoteGenerator.Instance.onUnpauseGame += OnUnpauseGame;
    }

    private void OnPauseGame()
    {
        // Speed 0 freezes both clips on their current frame instead of stopping them, so unpause
        // continues from there.
        anim["BossSkillActive"].speed = 0f;
        anim["BossSkillJammer"].speed = 0f;

        isPlayingBossVoice = memberVoice.isPlaying;
        isPlayingJammerVoice = jammerVoice.isPlaying;

        if (isPlayingBossVoice)
            memberVoice.Pause();
        if (isPlayingJammerVoice)
            jammerVoice.Pause();
    }

    private void OnUnpauseGame()
    {
        anim["BossSkillActive"].speed = 1f;
        anim["BossSkillJammer"].speed = 1f;

        if (isPlayingBossVoice)
            memberVoice.Play();

        if (isPlayingJammerVoice)
            jammerVoice.Play();
    }


    public void SetupBossSkill(STORY_CATEGORY boss)
    {
        // At story level 15 the key is 'p' and the room is 1, whatever the boss. Otherwise the key
        // is the member's key and the room is the boss value plus 2, so boss value 1 gives
        // background "b03".
        char characterKey = BundlePackage.storyBundle.value.storyLevel == 15 ? 'p' : MemberConvert.ToKey(boss);
        int roomValue = BundlePackage.storyBundle.value.storyLevel == 15 ? 1 : (int)boss + 2;

        // setup images
        bossImage.sprite = BundlePackage.resourceBundle.GetMemberSprite($"{characterKey}01");
        bossRoomImage.sprite = BundlePackage.resourceBundle.GetBackground($"b0{roomValue}");

        // setup skill voice
        memberVoice.clip = BundlePackage.resourceBundle.GetVoice($"{characterKey}08");
    }

    public void ActiveSkill(bool isJammer)
    {
        memberVoice.Play();
        // Stopping first makes a repeated skill restart its animation from the start.
        anim.Stop();
        anim.Play(isJammer ? "BossSkillJammer" : "BossSkillActive");
    }

    // called in timeline
    private void OnJammer()
    {
        memberVoice.Stop();
        jammerVoice.Play();
        jammerFx.gameObject.SetActive(true);
        jammerFx.Play();
    }
}
