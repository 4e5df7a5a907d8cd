// The host's assets shared by the scenes: the save bundles, the result, and the resource bundle
// filled with blank placeholders (sprites, clips, cards, gear prefabs) named as the scripts ask.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class HostAssets
{
    public static readonly GameObject holder = Make.Object("Assets", null, false);
    public static readonly UserRecordBundle record = Make.Asset<UserRecordBundle>("UserRecordBundle");
    public static readonly ClosetBundle closet = Make.Asset<ClosetBundle>("ClosetBundle");
    public static readonly StoryBundle story = Make.Asset<StoryBundle>("StoryBundle");
    public static readonly ResultData result = Make.Asset<ResultData>("ResultData");
    public static readonly ResourceBundle resources = Make.Asset<ResourceBundle>("ResourceBundle");
    /// <summary>
    /// Nine keys whose order fixes several arrays. Voices get two clips per key (18 in all), member
    /// sprites get one per key (9), and StoryMain builds its sprites from the same order.
    /// </summary>
    public static readonly string[] memberKeys = { "i", "b", "l", "j", "g", "v", "s", "w", "p" };

    /// <summary>
    /// Runs once, before the first use of any HostAssets member, so every scene that reads these
    /// fields finds the resource bundle already filled.
    /// </summary>
    static HostAssets()
    {
        UnityEngine.Object.DontDestroyOnLoad(holder);
        // Nine story names, each mapped to the resource "Story/{name}.txt", in the order given.
        story.storys = new[] { "intro", "ine", "jingburger", "lilpa", "jururu", "gosegu", "viichan", "isedol", "wakgood" }
            .Select(name => Make.Resource($"Story/{name}.txt")).ToArray();

        // Each tuple is (id, number of levels, value step), and level n gets value n times the
        // step. Tree gives levels 1 to 3 with values 10, 20, 30; Snail gives 5, 10, 15; Pop has
        // one level worth 0. That makes 7 cards.
        var cards = new[] { (CARD.Tree, 3, 10), (CARD.Snail, 3, 5), (CARD.Pop, 1, 0) }
            .SelectMany(c => Enumerable.Range(1, c.Item2).Select(level => Card(c.Item1, level, level * c.Item3))).ToArray();
        // A single GearBack and GearBase are built and shared by every skin's bundle; only the
        // audio differs per skin.
        var gearBack = GearBack();
        var gearBase = GearBase();
        // One bundle for each SKIN_MEMBER value, with clips named from the skin, such as
        // "{skin}_perfect".
        var gears = ((SKIN_MEMBER[])Enum.GetValues(typeof(SKIN_MEMBER))).Select(skin => new ResourceBundle.GearBundle
        {
            skin = skin, gearBack = gearBack, gearBase = gearBase,
            audio = new ResourceBundle.GearAudio { perfectPlay = Make.Clip($"{skin}_perfect"), fullCombo = Make.Clip($"{skin}_fullcombo") },
        }).ToArray();
        // Fields are passed by name to Make.Set rather than assigned directly.
        Make.Set(resources, "cards", cards);
        Make.Set(resources, "gears", gears);
        // The two clips for each key sit next to each other, so the key at position n has "{k}08"
        // at index 2n and "{k}09" at index 2n+1.
        Make.Set(resources, "voices", memberKeys.SelectMany(k => new[] { Make.Clip($"{k}08"), Make.Clip($"{k}09") }).ToArray());
        Make.Set(resources, "memberSprites", memberKeys.Select(k => Make.Sprite($"{k}01")).ToArray());
        // Names run from "b01" to "b09".
        Make.Set(resources, "backgrounds", Enumerable.Range(1, 9).Select(i => Make.Sprite($"b0{i}")).ToArray());
    }

    static Card Card(CARD id, int level, int value)
    {
        // The asset name joins id and level, for example "Snail2", and the card's sound clip
        // reuses that name.
        var card = Make.Asset<Card>($"{id}{level}");
        card.id = id;
        card.level = level;
        card.value = value;
        card.sound = Make.Clip(card.name, 0.5f);
        return card;
    }

    static GearBack GearBack()
    {
        // Four judge lines sit under the root, and each uses its own RectTransform as both
        // lineRect and hitPivot. All four share one hit effect, which is parented to holder rather
        // than to this root.
        var root = Make.Object("GearBack", holder.transform);
        var hitEffect = Make.Object("HitEffect", holder.transform).AddComponent<ParticleSystem>();
        var lines = new JudgeLine[4];
        for (int i = 0; i < lines.Length; i++)
        {
            var line = Make.Object($"JudgeLine{i}", root.transform);
            var image = line.AddComponent<Image>();
            // The cast throws if the object's transform is not a RectTransform.
            lines[i] = Make.Add<JudgeLine>(line, ("index", i), ("lineRect", (RectTransform)line.transform), ("lineImage", image),
                ("hitPivot", (RectTransform)line.transform), ("hitEffect", hitEffect));
        }
        return Make.Add<GearBack>(root, ("judgeLines", lines));
    }

    static GearBase GearBase()
    {
        var root = Make.Object("GearBase", holder.transform);
        // Four buttons, each a Toggle with "Off" and "On" child images.
        var buttons = new GearButton[4];
        for (int i = 0; i < buttons.Length; i++)
        {
            var button = Make.Object($"GearButton{i}", root.transform);
            var toggle = button.AddComponent<Toggle>();
            var off = Make.Object("Off", button.transform).AddComponent<Image>();
            var on = Make.Object("On", button.transform).AddComponent<Image>();
            buttons[i] = Make.Add<GearButton>(button, ("button", toggle), ("off", off), ("on", on));
        }
        return Make.Add<GearBase>(root, ("buttons", buttons), ("scoreText", Make.Text("Score", root.transform)), ("speedText", Make.Text("Speed", root.transform)));
    }
}
