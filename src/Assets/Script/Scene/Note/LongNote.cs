using UnityEngine;

public class LongNote : Note
{
    public override void UpdatePosition()
    {
        base.UpdatePosition();

        // 머리부터 꼬리까지 이어지는 높이
        float height = (float)((data.tailMilliSec - data.headMilliSec) / 1000.0 * Music.FIXED_BEAT_HEIGHT * User.Instance.UserSpeed);
        rectTransform.sizeDelta = new Vector2(LINE_WIDTH, height + NOTE_HEIGHT);
    }

    // 머리를 친 뒤에는 꼬리까지 누르는 동안 밝게 보입니다.
    public override void HitSuccess()
    {
        noteImage.color = new Color(1f, 1f, 0.6f);
    }
}
