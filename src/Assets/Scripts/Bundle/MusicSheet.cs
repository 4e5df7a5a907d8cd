/*
 * Defines the note record and the chart sheet that wraps it. Each property setter on the sheet
 * marks it as changed. Setting that flag also tells the editor info UI to update its title. Save
 * and Load move the sheet data to and from disk as encrypted JSON, and both clear the changed
 * flag.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public struct NoteData
{
    public NOTE type;
    public int index;
    public double headMilliSec;
    public double tailMilliSec;

    /// <summary> 이 노트가 쳐야할 개수를 반환합니다. 단노트는 1, 롱노트는 음표 개수에 따라 달라집니다.</summary>
    public int ComboCount()
    {
        switch (type)
        {
            case NOTE.Single: return 1;
            case NOTE.Long:
                // A long note counts its head plus one hit per started span of four note
                // intervals. If notePerMilliSec times 4 were 250, a note from 0 to 1000 ms gives 1
                // + ceil(4) = 5 hits, and one ending at 1001 ms gives 6.
                return 1 + Mathf.CeilToInt((float)((tailMilliSec - headMilliSec) / (Music.Instance.notePerMilliSec * 4)));
            // Note types other than Single and Long add nothing to the combo.
            default: return 0;
        }
    }
}

[System.Serializable]
public class MusicSheet
{
    [System.Serializable]
    public class SheetData
    {
        public string fileName;
        public string maker;
        public KEY key;
        public MODE mode;
        public int level;
        public NoteData[] notes;
    }

    SheetData data;
    bool isChange;

    public bool IsChange
    {
        // Going through this setter, even from the constructors, keeps the editor title in step;
        // the null check allows use before the editor UI exists.
        private set
        {
            isChange = value;

            EditInfoUI ui = Singleton<EditInfoUI>.Instance;
            if (ui != null)
            {
                ui.OnChangedEditorTitle();
            }
        }

        get
        {
            return isChange;
        }
    }

    public string fileName => data.fileName;
    public string Maker
    {
        set
        {
            data.maker = value;
            IsChange = true;
        }

        get
        {
            return data.maker;
        }
    }

    public KEY key
    {
        set
        {
            data.key = value;
            IsChange = true;
        }

        get
        {
            return data.key;
        }
    }

    public MODE mode
    {
        set
        {
            data.mode = value;
            IsChange = true;
        }

        get
        {
            return data.mode;
        }
    }

    public int level
	{
        set
        {
            data.level = value;
            IsChange = true;
        }

        get
		{
            return data.level;
		}
	}

    public NoteData[] notes
    {
        set
        {
            // A null value becomes an empty array so checks such as notes.Length == 0 never hit
            // null.
            if(value == null)
            {
                data.notes = new NoteData[0];
            }
            else
            {
                data.notes = value;
            }
            
            IsChange = true;
        }
        get
        {
            return data.notes;
        }
    }
    
    public MusicSheet()
    {
        data = new SheetData();
        data.notes = new NoteData[0];
        IsChange = false;
    }
    public MusicSheet(SheetData data)
    {
        this.data = data;
        IsChange = false;
    }

    public void NewSheet()
    {
        data.fileName = string.Empty;
        data.notes = new NoteData[0];
        IsChange = false;
    }

    /// <summary>
    /// Does not set the changed flag; the caller saves right after.
    /// </summary>
    public void ChangeFileName(string fileName)
    {
        data.fileName = fileName;
    }

    public void Save(string folder)
    {
        using (StreamWriter writer = new StreamWriter(Paths.GetMusicFilePath(folder, data.fileName, "txt"), false))
        {
            string json = JsonUtility.ToJson(data, true);
            json = CryptManager.Encrypt(json);

            writer.Write(json);
        }
        IsChange = false;
    }

    public bool Load(string folder, string fileName)
    {
        string path = Paths.GetMusicFilePath(folder, fileName, "txt");
        // Kept so that any read, decrypt or parse failure can put the previous sheet back.
        SheetData oldData = data;

        try
        {
            using (StreamReader reader = new StreamReader(path))
            {
                string json = reader.ReadToEnd().Trim();
                json = CryptManager.Decrypt(json);
                data = JsonUtility.FromJson<SheetData>(json);
                // The name the file was opened under replaces whatever name is stored inside it.
                data.fileName = fileName;
                IsChange = false;
            }
        }
        catch
        {
            Singleton<SystemPopup>.Instance.Show("시트 일기 실패!\n 경로가 잘못되었습니다. " + path);
            data = oldData;

            return false;
        }

        return true;
    }

    public void OnEndLoad()
    {
        IsChange = false;
    }
}
