// The host's title scene: the title buttons (each label marks its button while selected) and the
// developers' window that one of them opens, with the developers and the way back (FinalEnd).
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

static partial class Scenes
{
    static void Title()
    {
        var root = Make.Object("Title").transform;
        // Start is selected first and loads "Main" on submit. Pressing down moves to Credit, and
        // pressing up from Credit returns to Start.
        var start = TitleButton<TitleButtonUI>("Start", "게임 시작", root);
        var credit = TitleButton<TitleButtonDifficult>("Credit", "만든 사람들", root);
        Make.Set(start, "isFirstSelected", true);
        Make.Set(start, "onSubmit", Make.Event(() => SceneManager.LoadScene("Main")));
        Make.Set(start, "downButton", credit);
        Make.Set(credit, "upButton", start);

        var window = Make.Object("DevelopWindow", root, false);
        var developers = new[] { "푸른다람쥐", "노란고래", "붉은여우" }.Select(name => Developer(name, window.transform)).ToArray();
        // Only the first developer gets a changed sprite and a voice clip.
        Make.Set(developers[0], "changeSprite", Make.Sprite("푸른다람쥐2"));
        developers[0].GetComponent<AudioSource>().clip = Make.Clip("푸른다람쥐_voice");
        var back = Make.Object("Back", window.transform);
        // The back button's up neighbour is the last developer, and its submit calls OnGoTitle on
        // a FinalEnd added to the same object.
        var backButton = Make.Add<UIButton>(back, ("upButton", developers[^1]), ("onSubmit", Make.Event(Make.Add<FinalEnd>(back).OnGoTitle)));
        // Links each developer down to the next and up to the previous; the last links down to the
        // back button. For example, index 1 gets down = developers[2] and up = developers[0].
        for (int i = 0; i < developers.Length; i++)
        {
            Make.Set(developers[i], "downButton", i < developers.Length - 1 ? developers[i + 1] : backButton);
            if (i > 0) Make.Set(developers[i], "upButton", developers[i - 1]);
        }

        var talk = Make.Object("DevelopTalk", window.transform);
        Make.Add<DevelopWindow>(window, ("canvasGroup", window.AddComponent<CanvasGroup>()), ("nameText", Make.Text("DevelopName", window.transform)),
            ("textAnim", Make.Add<TextAnimation>(talk, ("text", talk.AddComponent<TMP_Text>()))),
            ("nextIcon", Make.Object("NextIcon", window.transform, false)), ("developers", developers));
        // Set last, once the window and developers exist: submitting Credit opens the window and
        // selects the first developer.
        Make.Set(credit, "onSubmit", Make.Event(() => window.SetActive(true), developers[0].OnSelect));
    }

    static T TitleButton<T>(string name, string label, Transform parent) where T : TitleButtonUI
    {
        var button = Make.Object(name, parent);
        var text = Make.Text(name + "Label", button.transform);
        // While selected, the label gets a "▶ " prefix, and deselecting restores the plain label.
        return Make.Add<T>(button, ("onSelected", Make.Event(() => text.text = "▶ " + label)), ("onDeselected", Make.Event(() => text.text = label)));
    }

    static Developer Developer(string name, Transform parent)
    {
        var button = Make.Object(name, parent);
        var nameText = Make.Text("Name", button.transform);
        nameText.text = name;
        var image = button.AddComponent<Image>();
        image.sprite = Make.Sprite(name);
        var developer = Make.Add<Developer>(button, ("oneImage", image), ("nameText", nameText), ("voiceFx", button.AddComponent<AudioSource>()));
        // Set after Add, because the event needs the developer instance it belongs to.
        Make.Set(developer, "onSubmit", Make.Event(developer.OnSelectDeveloper));
        return developer;
    }
}
