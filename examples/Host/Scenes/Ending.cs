// The host's ending scene: the credit text that scrolls up (EndingCredit on its rect), the speed and
// confirm buttons and the music that plays from the start.
using UnityEngine;

static partial class Scenes
{
    static void Ending()
    {
        var root = Make.Object("EndingCredit");
        var textRect = (RectTransform)root.transform;
        textRect.sizeDelta = new Vector2(1920f, 1200f);
        Make.Text("Credit", textRect).text = "<제작>\n푸른다람쥐  노란고래  붉은여우\n\n<채보>\n금빛사자  분홍돌고래  하늘펭귄\n\n플레이해주셔서 감사합니다!";
        var bgm = root.AddComponent<AudioSource>();
        bgm.clip = Make.Clip("ending", 30f);
        bgm.Play();
        Make.Add<EndingCredit>(root, ("textRect", textRect), ("speedButton", Make.Object("SpeedButton", textRect)),
            ("confirmButton", Make.Object("ConfirmButton", textRect)), ("bgmSource", bgm));
    }
}
