// The host's play scene: the note generator with its notes, beat bars and gear, the judgement wired
// to it, the gear's texts and effects, the HP bar and the story skills.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

static partial class Scenes
{
    static void Game()
    {
        Part<Camera>("Main Camera", null);
        var canvas = Make.Object("Canvas").transform;
        var music = Make.Audio("Music", canvas);
        var gearBackPivot = Make.Object("GearBackPivot", canvas).transform;
        var gearBasePivot = Make.Object("GearBasePivot", canvas).transform;

        var root = Make.Object("NoteGenerator", canvas);
        var syncPivot = Make.Object("SyncPivot", root.transform).transform;
        var noteParent = Make.Object("Notes", syncPivot).transform;
        var bars = Enumerable.Range(0, 8).Select(i => Rect($"BeatBar{i}", syncPivot)).ToArray();
        var generator = Make.Add<NoteGenerator>(root, ("musicAudio", music), ("musicVideo", Part<VideoPlayer>("Video", canvas)),
            ("noteParent", noteParent), ("notePrefab", Note<Note>(noteParent)), ("longNotePrefab", Note<LongNote>(noteParent)),
            ("syncPivot", (RectTransform)syncPivot), ("heightOffset", -100f),
            ("beatManager", Make.Add<BeatBarManager>(Make.Object("BeatBars", root.transform), ("bars", bars), ("movePivot", root.transform))),
            ("gearBackPivot", gearBackPivot), ("gearBack", Part<GearBack>("GearBack", gearBackPivot)),
            ("gearBasePivot", gearBasePivot), ("gearBase", Part<GearBase>("GearBase", gearBasePivot)));

        var effecter = Make.Object("GearEffecter", canvas);
        var fullCombo = Part<Animation>("FullComboAnim", effecter.transform);
        var gearEffecter = Make.Add<GearEffecter>(effecter, ("musicNameText", Make.Text("MusicName", effecter.transform)),
            ("fullComboText", Make.Text("FullCombo", fullCombo.transform)), ("musicNameBlind", Rect("MusicNameBlind", effecter.transform)),
            ("shakeAnim", Part<Animation>("ShakeAnim", effecter.transform)), ("fullComboAnim", fullCombo),
            ("newRecordAnim", Part<Animation>("NewRecordAnim", effecter.transform)), ("fullComboClip", Make.Clip("fullcombo")),
            ("bgm", music), ("group", effecter.AddComponent<CanvasGroup>()));

        var onMissNote = new UnityEvent();
        onMissNote.AddListener(generator.OnMissNote);
        onMissNote.AddListener(gearEffecter.GearShake);
        var onEndJudge = new UnityEvent();
        onEndJudge.AddListener(generator.OnEndJudge);
        var judgement = Make.Add<Judgement>(Make.Object("Judgement", canvas), ("closetBundle", HostAssets.closet), ("result", HostAssets.result),
            ("onHitNote", new UnityEvent<Judgement.JUDGE, int>()), ("onMissNote", onMissNote), ("onEndJudge", onEndJudge));

        var ui = Make.Object("GearUI", canvas).transform;
        Make.Add<ComboUI>(ui.gameObject, ("comboText", Make.Text("Combo", ui)), ("rateText", Make.Text("Rate", ui)));
        Make.Add<JudgeUI>(Make.Object("JudgeUI", ui), ("judgeText", Make.Text("Judge", ui)));
        Make.Add<DirectWav>(Make.Object("DirectWav", ui), ("source", Make.Audio("HitSound", ui)),
            ("hitClips", new[] { "snare", "clap", "hihat" }.Select(name => Make.Clip(name)).ToArray()));
        Make.Add<AudioManager>(Make.Object("AudioManager", ui), ("voiceSource", Make.Audio("Voice", ui)), ("seSource", Make.Audio("Se", ui)));
        Make.Add<GearBox>(Make.Object("GearBox", ui), ("backImage", Part<Image>("Back", ui)), ("videoTexture", Part<RawImage>("VideoTexture", ui)),
            ("gearContents", new[] { (RectTransform)gearBackPivot, (RectTransform)gearBasePivot }));
        var hpBar = Make.Add<HpBar>(Make.Object("HpBar", ui), ("hpImage", Part<Image>("Hp", ui)),
            ("safeColor", new Color(0.3f, 0.9f, 0.3f)), ("warningColor", new Color(1f, 0.8f, 0.2f)), ("dangerColor", new Color(0.9f, 0.2f, 0.2f)));
        var pausePanel = Make.Object("PausePanel", canvas, false);

        var skills = Make.Object("StorySkills", canvas).transform;
        var blindPanel = Make.Object("BlindPanel", skills, false);
        var prefabs = Make.Object("Prefabs", canvas, false).transform;
        var cardSe = Make.Object("CardSeEffect", prefabs);
        Make.Set(generator, "judgement", judgement);
        Make.Set(generator, "hpBar", hpBar);
        Make.Set(generator, "pausePanel", pausePanel);
        Make.Set(generator, "pauseText", Make.Text("Pause", pausePanel.transform));
        Make.Set(generator, "cardText", Make.Text("Card", canvas));
        Make.Set(generator, "bossSkill", Make.Add<BossSkillActive>(Make.Object("BossSkill", skills), ("bossImage", Part<Image>("Boss", skills)),
            ("bossRoomImage", Part<Image>("BossRoom", skills)), ("memberVoice", Make.Audio("BossVoice", skills)),
            ("jammerVoice", Make.Audio("JammerVoice", skills, Make.Clip("jammer"))), ("jammerFx", Part<ParticleSystem>("JammerFx", skills)),
            ("anim", Part<Animation>("BossAnim", skills))));
        Make.Set(generator, "burgerSkill", Make.Add<BurgerSkill>(Make.Object("BurgerSkill", skills), ("fx", Part<ParticleSystem>("BurgerFx", skills)),
            ("anim", Part<Animation>("BurgerAnim", skills)), ("audioSource", Make.Audio("BurgerAudio", skills, Make.Clip("burger")))));
        Make.Set(generator, "jururuBlind", Make.Add<JururuBlind>(Make.Object("JururuBlind", skills), ("anim", Part<Animation>("BlindAnim", skills)),
            ("group", blindPanel.AddComponent<CanvasGroup>()), ("panel", blindPanel)));
        Make.Set(generator, "lilpaSkill", Make.Add<LilpaSkill>(Make.Object("LilpaSkill", skills), ("whiteNoice", Make.Audio("WhiteNoise", skills, Make.Clip("noise"))),
            ("lilpaFx", Part<ParticleSystem>("LilpaFx", skills)), ("bloodLeftFx", Part<ParticleSystem>("BloodLeftFx", skills)),
            ("bloodRightFx", Part<ParticleSystem>("BloodRightFx", skills))));
        Make.Set(generator, "burgerCardPanel", Make.Add<BurgerCardPanel>(Make.Object("BurgerCardPanel", skills), ("cardText", Make.Text("Cards", skills))));
        Make.Set(generator, "cardSePrefab", Make.Add<CardSeEffect>(cardSe, ("source", cardSe.AddComponent<AudioSource>())));

        static T Part<T>(string name, Transform parent) where T : Component => Make.Object(name, parent).AddComponent<T>();
        static RectTransform Rect(string name, Transform parent) => (RectTransform)Make.Object(name, parent).transform;
        static T Note<T>(Transform parent) where T : Note
        {
            var note = Make.Object(typeof(T).Name, parent, false);
            return Make.Add<T>(note, ("noteImage", note.AddComponent<Image>()));
        }
    }
}
