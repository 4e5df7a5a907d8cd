using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

// 곡 폴더(Application.dataPath/Music/<곡>)마다 <곡>.info, 채보(*.txt), <곡>.wav 를 읽습니다.
// 있으면 <곡>.mp4(영상), preview.mp4, album.png, hidden0.wav(.mp4), hidden1.wav ... 도 읽습니다.
public static class MusicDB
{
    public static void LoadPlaybundles(Action<PlayMusicBundle[]> onEnd, Action<float, bool> onProgress)
    {
        string root = Path.Combine(Application.dataPath, Paths.FOLDER_MUSIC);
        string[] folders = Directory.Exists(root) ? Directory.GetDirectories(root) : new string[0];
        Array.Sort(folders, StringComparer.Ordinal);

        List<PlayMusicBundle> bundles = new List<PlayMusicBundle>();
        for (int i = 0; i < folders.Length; i++)
        {
            PlayMusicBundle bundle = LoadPlaybundle(folders[i]);
            if (bundle != null)
            {
                bundles.Add(bundle);
            }
            onProgress?.Invoke((i + 1) / (float)folders.Length, false);
        }

        onProgress?.Invoke(1f, true);
        onEnd?.Invoke(bundles.ToArray());
    }

    private static PlayMusicBundle LoadPlaybundle(string path)
    {
        string rootFileName = Path.GetFileName(path);
        string folder = Path.Combine(Paths.FOLDER_MUSIC, rootFileName);
        string infoPath = Paths.GetMusicFilePath(folder, rootFileName, "info");
        if (!File.Exists(infoPath))
        {
            return null;
        }

        MusicInfo info = JsonUtility.FromJson<MusicInfo>(CryptManager.Decrypt(File.ReadAllText(infoPath).Trim()));

        List<MusicSheet> sheets = new List<MusicSheet>();
        foreach (string file in Directory.GetFiles(path, "*.txt"))
        {
            MusicSheet sheet = new MusicSheet();
            if (sheet.Load(folder, Path.GetFileNameWithoutExtension(file)))
            {
                sheets.Add(sheet);
            }
        }
        if (sheets.Count == 0)
        {
            return null;
        }
        sheets.Sort((a, b) => a.mode.CompareTo(b.mode));

        MusicBundle.MusicPack original = new MusicBundle.MusicPack(FindFile(path, rootFileName + ".mp4"), Path.Combine(path, rootFileName + ".wav"));

        List<MusicBundle.MusicPack> hidden = new List<MusicBundle.MusicPack>();
        while (File.Exists(Path.Combine(path, $"hidden{hidden.Count}.wav")))
        {
            hidden.Add(new MusicBundle.MusicPack(FindFile(path, $"hidden{hidden.Count}.mp4"), Path.Combine(path, $"hidden{hidden.Count}.wav")));
        }

        Sprite album = null;
        if (File.Exists(Path.Combine(path, "album.png")))
        {
            album = new Sprite();
            album.name = rootFileName;
        }

        return new PlayMusicBundle(folder, rootFileName, original, info, hidden.Count > 0 ? hidden.ToArray() : null, FindFile(path, "preview.mp4"), album, sheets.ToArray());
    }

    private static string FindFile(string path, string fileName)
    {
        string file = Path.Combine(path, fileName);
        return File.Exists(file) ? file : string.Empty;
    }

    // PCM WAV 파일의 머리말을 읽어 AudioClip을 만듭니다.
    public static void LoadAudioClip(string address, Action<AudioClip> callback)
    {
        using (BinaryReader reader = new BinaryReader(File.OpenRead(address)))
        {
            reader.ReadBytes(12);

            int channels = 0, frequency = 0, bits = 0;
            while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
            {
                string chunk = Encoding.ASCII.GetString(reader.ReadBytes(4));
                int size = reader.ReadInt32();
                if (chunk == "fmt ")
                {
                    reader.ReadInt16();
                    channels = reader.ReadInt16();
                    frequency = reader.ReadInt32();
                    reader.ReadBytes(6);
                    bits = reader.ReadInt16();
                    reader.ReadBytes(size - 16);
                }
                else if (chunk == "data")
                {
                    int samples = size / (channels * bits / 8);
                    callback?.Invoke(AudioClip.Create(Path.GetFileNameWithoutExtension(address), samples, channels, frequency, false));
                    return;
                }
                else
                {
                    reader.ReadBytes(size);
                }
            }
            throw new InvalidDataException("WAV 데이터가 없습니다: " + address);
        }
    }
}
