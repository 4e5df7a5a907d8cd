using System;
using UnityEngine;
using TMPro;

// 곡 정보 창: Enter 확인, Esc 취소
public class EditMusicInfo : Singleton<EditMusicInfo>
{
    [SerializeField] private GameObject panel;
    [SerializeField] private TMP_Text infoText;

    private Action<bool> onConfirm;
    private int openFrame;

    public void Show(bool isNew, EditMusicBundle bundle, Action<bool> onConfirm)
    {
        this.onConfirm = onConfirm;
        openFrame = Time.frameCount;

        MusicInfo info = bundle.info;
        Windows.Show(panel);
        infoText.text = $"{(isNew ? "새 곡 정보" : "곡 정보")}\n{info.title} - {info.artist}\nBPM {info.bpm} {info.beatMeter} / {info.time}초\n{info.musicCategory} / {info.storyCategory}\nEnter: 확인  Esc: 취소";
    }

    private void Update()
    {
        if (!panel.activeSelf || openFrame == Time.frameCount)
        {
            return;
        }

        bool isConfirm = Input.GetKeyDown(KeyCode.Return);
        if (isConfirm || Input.GetKeyDown(KeyCode.Escape))
        {
            panel.SetActive(false);
            onConfirm?.Invoke(isConfirm);
        }
    }
}
