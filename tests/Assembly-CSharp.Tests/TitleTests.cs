/*
 * Drives input on the title and ending scenes frame by frame. Title resets, boots, captures
 * Console and runs one frame before returning the writer. The tests check arrow movement, the
 * developers window, that a popup blocks title input, and that the ending credit speeds up and
 * fades to Main.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Xunit;

public class TitleTests
{
    static StringWriter Title()
    {
        Play.NewData();
        Play.Boot();
        var output = new StringWriter();
        Console.SetOut(output);
        Play.Frames(1);
        return output;
    }

    [Fact]
    public void ArrowsMoveTheButtonsAndTheDevelopersTalkSwapTheirPictureAndGoBack()
    {
        var output = Title();
        // Two frames with DownArrow give a single move, from start to credits.
        Play.Frames(2, KeyCode.DownArrow);
        Assert.EndsWith("StartLabel: ▶ 게임 시작\nStartLabel: 게임 시작\nCreditLabel: ▶ 만든 사람들\n", output.ToString());

        Play.Frames(2, KeyCode.Return);
        Assert.Contains("DevelopName: 푸른다람쥐\nDevelopTalk: 3개월이", output.ToString());
        var talk = UnityEngine.Object.FindObjectOfType<TextAnimation>().GetComponent<TMP_Text>();
        // Waits until the whole talk text is revealed before the presses that follow.
        Play.Until(() => talk.maxVisibleCharacters == talk.text.Length);

        var developer = UnityEngine.Object.FindObjectOfType<Developer>();
        Play.Frames(2, KeyCode.Return);
        Play.Frames(2, KeyCode.Return);
        Assert.Equal("푸른다람쥐", developer.GetComponent<Image>().sprite.name);
        // The third Return swaps to the second picture and plays the developer's sound.
        Play.Frames(2, KeyCode.Return);
        Assert.Equal("푸른다람쥐2", developer.GetComponent<Image>().sprite.name);
        Assert.True(developer.GetComponent<AudioSource>().isPlaying);

        Play.Frames(2, KeyCode.DownArrow);
        Assert.Contains("DevelopName: 노란고래\nDevelopTalk: 많은 공부가", output.ToString());
        Play.Frames(2, KeyCode.DownArrow);
        Play.Frames(2, KeyCode.DownArrow);
        // Return on the last developer closes the window and reprints the title, leaving no window
        // showing.
        Play.Frames(2, KeyCode.Return);
        Assert.EndsWith("scene Title\nName: 푸른다람쥐\nName: 노란고래\nName: 붉은여우\nStartLabel: ▶ 게임 시작\n", output.ToString());
        Assert.False(Windows.isShowing);
    }

    [Fact]
    public void DifficultButtonIgnoresArrowsAndEnterWhileAWindowShows()
    {
        var output = Title();
        Play.Frames(2, KeyCode.DownArrow);
        // While the popup shows, Return and UpArrow leave the title alone: no new label lines are
        // printed and no DevelopWindow opens.
        Popup.Instance.Show("창");
        Play.Frames(1, KeyCode.Return);
        Play.Frames(1, KeyCode.UpArrow);

        Assert.EndsWith("CreditLabel: ▶ 만든 사람들\nPopup: 창\nPopupButtons: [확인]\n", output.ToString());
        Assert.Null(UnityEngine.Object.FindObjectOfType<DevelopWindow>());
    }

    [Fact]
    public void EndingCreditScrollsFasterWithEscapeAndEnterAtTheEndFadesOutToMain()
    {
        Title();
        Play.Scene("Ending");
        var credit = UnityEngine.Object.FindObjectOfType<EndingCredit>();
        var rect = (RectTransform)credit.transform;
        var bgm = credit.GetComponent<AudioSource>();
        // After 480 frames, 60 frames of Escape scroll the credit by about 316 units with the
        // music still at full volume.
        Play.Frames(480, KeyCode.Return);
        float y = rect.localPosition.y;
        for (int i = 0; i < 60; i++) Play.Frames(1, KeyCode.Escape);
        Assert.InRange(rect.localPosition.y - y, 315f, 317f);
        Assert.Equal(1f, bgm.volume);

        Play.Until(() => rect.localPosition.y == rect.sizeDelta.y);
        // Return at the end fades the music to 0, and then Main loads.
        Play.Frames(61, KeyCode.Return);
        Assert.Equal(0f, bgm.volume);
        Play.Until(() => Scenes.current == "Main");
    }
}
