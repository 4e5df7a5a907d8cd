// The host's play scene: the note generator with its notes, beat bars and gear, the judgement wired
// to it, the gear's texts and effects, the HP bar and the story skills.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

static partial class Scenes
{
    /// <summary>
    /// The generator is built first so that its methods can be bound into the Judgement's events.
    /// The judgement, HP bar, pause parts and skills are created after it and handed back to it
    /// through Make.Set.
    /// </summary>
    static void Game()
    {
        Make.Part<Camera>("Main Camera", null);
        var canvas = Make.Object("Canvas").transform;
        // One AudioSource serves as both the generator's musicAudio and the GearEffecter's bgm.
        var music = Make.Audio("Music", canvas);
        // The two pivots are given to the generator and also to GearBox as its gearContents.
        var gearBackPivot = Make.Object("GearBackPivot", canvas).transform;
        var gearBasePivot = Make.Object("GearBasePivot", canvas).transform;

        var root = Make.Object("NoteGenerator", canvas);
        var syncPivot = Make.Object("SyncPivot", root.transform).transform;
        var noteParent = Make.Object("Notes", syncPivot).transform;
        // Eight bars are made with the local Rect helper defined at the end of this method.
        var bars = Enumerable.Range(0, 8).Select(i => Rect($"BeatBar{i}", syncPivot)).ToArray();
        // GearBack and GearBase are fresh parts under their pivots, not the shared HostAssets
        // objects.
        var generator = Make.Add<NoteGenerator>(root, ("musicAudio", music), ("musicVideo", Make.Part<VideoPlayer>("Video", canvas)),
            ("noteParent", noteParent), ("notePrefab", Make.Note<Note>(noteParent)), ("longNotePrefab", Make.Note<LongNote>(noteParent)),
            ("syncPivot", (RectTransform)syncPivot), ("heightOffset", -100f),
            ("beatManager", Make.Add<BeatBarManager>(Make.Object("BeatBars", root.transform), ("bars", bars), ("movePivot", root.transform))),
            ("gearBackPivot", gearBackPivot), ("gearBack", Make.Part<GearBack>("GearBack", gearBackPivot)),
            ("gearBasePivot", gearBasePivot), ("gearBase", Make.Part<GearBase>("GearBase", gearBasePivot)));

        var effecter = Make.Object("GearEffecter", canvas);
        // The full-combo text lives under the FullComboAnim object, so it moves with that
        // animation.
        var fullCombo = Make.Part<Animation>("FullComboAnim", effecter.transform);
        var gearEffecter = Make.Add<GearEffecter>(effecter, ("musicNameText", Make.Text("MusicName", effecter.transform)),
            ("fullComboText", Make.Text("FullCombo", fullCombo.transform)), ("musicNameBlind", Rect("MusicNameBlind", effecter.transform)),
            ("shakeAnim", Make.Part<Animation>("ShakeAnim", effecter.transform)), ("fullComboAnim", fullCombo),
            ("newRecordAnim", Make.Part<Animation>("NewRecordAnim", effecter.transform)), ("fullComboClip", Make.Clip("fullcombo")),
            ("bgm", music), ("group", effecter.AddComponent<CanvasGroup>()));

        // onHitNote has no listeners here. A miss calls the generator's OnMissNote and the
        // effecter's GearShake, and the end of judging calls the generator's OnEndJudge. The
        // Judgement shares HostAssets.result with the result scene.
        var judgement = Make.Add<Judgement>(Make.Object("Judgement", canvas), ("closetBundle", HostAssets.closet), ("result", HostAssets.result),
            ("onHitNote", new UnityEvent<Judgement.JUDGE, int>()), ("onMissNote", Make.Event(generator.OnMissNote, gearEffecter.GearShake)),
            ("onEndJudge", Make.Event(generator.OnEndJudge)));

        var ui = Make.Object("GearUI", canvas).transform;
        // Make.GearUI is also called by the Timming scene.
        Make.GearUI(ui);
        Make.Add<AudioManager>(Make.Object("AudioManager", ui), ("voiceSource", Make.Audio("Voice", ui)), ("seSource", Make.Audio("Se", ui)));
        Make.Add<GearBox>(Make.Object("GearBox", ui), ("backImage", Make.Part<Image>("Back", ui)), ("videoTexture", Make.Part<RawImage>("VideoTexture", ui)),
            ("gearContents", new[] { (RectTransform)gearBackPivot, (RectTransform)gearBasePivot }));
        // The colours are RGB values: green for safe, amber for warning and red for danger.
        var hpBar = Make.Add<HpBar>(Make.Object("HpBar", ui), ("hpImage", Make.Part<Image>("Hp", ui)),
            ("safeColor", new Color(0.3f, 0.9f, 0.3f)), ("warningColor", new Color(1f, 0.8f, 0.2f)), ("dangerColor", new Color(0.9f, 0.2f, 0.2f)));
        var pausePanel = Make.Object("PausePanel", canvas, false);

        var skills = Make.Object("StorySkills", canvas).transform;
        var blindPanel = Make.Object("BlindPanel", skills, false);
        // CardSeEffect is built under this holder and given to the generator as a prefab, not as a
        // live effect.
        var prefabs = Make.Object("Prefabs", canvas, false).transform;
        var cardSe = Make.Object("CardSeEffect", prefabs);
        // These are set only now because the judgement, HP bar and pause panel did not exist yet
        // when the generator was added.
        Make.Set(generator, "judgement", judgement);
        Make.Set(generator, "hpBar", hpBar);
        Make.Set(generator, "pausePanel", pausePanel);
        Make.Set(generator, "pauseText", Make.Text("Pause", pausePanel.transform));
        Make.Set(generator, "cardText", Make.Text("Card", canvas));
        var boss = Make.Object("BossSkill", skills);
        var bossAnim = boss.AddComponent<Animation>();
        // The clip is added under the same name it carries, so playing "BossSkillJammer" by name
        // finds it.
        bossAnim.AddClip(Make.AnimationClip("BossSkillJammer", 2f, "OnJammer", 1f), "BossSkillJammer");
        Make.Set(generator, "bossSkill", Make.Add<BossSkillActive>(boss, ("bossImage", Make.Part<Image>("Boss", skills)),
            ("bossRoomImage", Make.Part<Image>("BossRoom", skills)), ("memberVoice", Make.Audio("BossVoice", skills)),
            ("jammerVoice", Make.Audio("JammerVoice", skills, Make.Clip("jammer"))), ("jammerFx", Make.Part<ParticleSystem>("JammerFx", skills)),
            ("anim", bossAnim)));
        // Each skill gets its own particle system and an audio source with its own clip, all
        // placed under StorySkills.
        Make.Set(generator, "burgerSkill", Make.Add<BurgerSkill>(Make.Object("BurgerSkill", skills), ("fx", Make.Part<ParticleSystem>("BurgerFx", skills)),
            ("anim", Make.Part<Animation>("BurgerAnim", skills)), ("audioSource", Make.Audio("BurgerAudio", skills, Make.Clip("burger")))));
        Make.Set(generator, "jururuBlind", Make.Add<JururuBlind>(Make.Object("JururuBlind", skills), ("anim", Make.Part<Animation>("BlindAnim", skills)),
            ("group", blindPanel.AddComponent<CanvasGroup>()), ("panel", blindPanel)));
        Make.Set(generator, "lilpaSkill", Make.Add<LilpaSkill>(Make.Object("LilpaSkill", skills), ("whiteNoice", Make.Audio("WhiteNoise", skills, Make.Clip("noise"))),
            ("lilpaFx", Make.Part<ParticleSystem>("LilpaFx", skills)), ("bloodLeftFx", Make.Part<ParticleSystem>("BloodLeftFx", skills)),
            ("bloodRightFx", Make.Part<ParticleSystem>("BloodRightFx", skills))));
        Make.Set(generator, "burgerCardPanel", Make.Add<BurgerCardPanel>(Make.Object("BurgerCardPanel", skills), ("cardText", Make.Text("Cards", skills))));
        Make.Set(generator, "cardSePrefab", Make.Add<CardSeEffect>(cardSe, ("source", cardSe.AddComponent<AudioSource>())));

        // The cast throws if the object's transform is not a RectTransform.
        static RectTransform Rect(string name, Transform parent) => (RectTransform)Make.Object(name, parent).transform;
    }
}
