/*
 * Loads a bundle value on Init and writes it back straight away. It gives the value its Save and
 * Load methods as callbacks. The Closet bundle reloads into the existing instance instead of
 * replacing it.
 */
using System.IO;
using UnityEngine;

// 저장 파일 하나(Application.persistentDataPath/key)를 암호화된 JSON으로 읽고 씁니다.
public class SaveBundle<T> : ScriptableObject where T : class, IBundle, new()
{
    public T value;

    private string key;

    private string FilePath => Path.Combine(Application.persistentDataPath, key);

    public virtual void Init(string key, string beforeFile)
    {
        this.key = key;

        // 이전 저장 폴더의 파일을 이어받음
        string beforePath = Path.Combine(Application.dataPath, Paths.FOLDER_SAVE_DATA, beforeFile);
        // When the file exists under the old save folder, it overwrites the current save on every
        // Init. The Load and Save that follow make sure a save file exists even on first run.
        if (File.Exists(beforePath))
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.Copy(beforePath, FilePath, true);
        }

        Load();
        Save();
    }

    protected virtual void Load()
    {
        value = GetValueClass();
        value.RegestedEvent(Save, Load);
    }

    public void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, CryptManager.Encrypt(JsonUtility.ToJson(value)));
    }

    protected T GetValueClass()
    {
        if (!File.Exists(FilePath))
        {
            return new T();
        }

        // A missing file gives a fresh default value above; an existing file is decrypted before
        // JSON parsing.
        return JsonUtility.FromJson<T>(CryptManager.Decrypt(File.ReadAllText(FilePath)));
    }
}

public class ClosetBundle : SaveBundle<Closet>
{
    protected override void Load()
    {
        if(value == null)
        {
            base.Load();
        }

        // Copying into the existing object keeps earlier references valid after a reload.
        // base.Load runs only the first time, when there is nothing to copy into yet.
        value.Copy(GetValueClass());

        value.RegestedEvent(Save, Load);
    }
}
