/*
 * Keeps the player's score history and play statistics. HighScoreData holds one song, mode and
 * plus-mode combination, with its best values, its clear and fail counts, and its last ten
 * results. UserRecord finds or creates those entries, merges new results into them, and tracks
 * play time, played hidden songs and a history that keeps random picks from repeating. Every
 * recording method ends with Save, which invokes the callback set through RegestedEvent, so that
 * must be registered first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Best result for one combination of folder name, mode and plus mode.
/// </summary>
[Serializable]
public class HighScoreData
{
    #region 곡 구분에 필요한 인자들
    public string folderName;
    public MODE mode;
    public bool isPlusMode;
    #endregion
    #region 결과 관련 인자들
    public RANK rank;
    public NoteScore noteScore;
    public float rate;
    public int score;
    public bool isFullCombo;
    #endregion
    #region 클리어횟수 및 실패횟수
    public int clearCount;
    public int failCount;
    #endregion
    #region 이전 기록 Records
    /// <summary>
    /// Snapshot of a single result, kept in beforeList.
    /// </summary>
    [Serializable]
    public class HighScoreRecord
    {
        public RANK rank;
        public NoteScore noteScore;
        public float rate;
        public int score;
        public bool isFullCombo;

        public HighScoreRecord()
        {
            this.rank = RANK.None;
            this.noteScore = default(NoteScore);
            this.rate = 0;
            this.score = 0;
            this.isFullCombo = false;
        }

        public HighScoreRecord(ResultData result)
        {
            this.rank = result.rank;
            this.noteScore = result.noteScore;
            this.rate = result.rate;
            this.score = result.score;
            this.isFullCombo = result.isFullCombo;
        }
    }
    public List<HighScoreRecord> beforeList;
    #endregion


    public HighScoreData()
    {
        this.beforeList = new List<HighScoreRecord>();
        this.folderName = string.Empty;
        this.mode = MODE.None;
        this.isPlusMode = false;
        this.rank = RANK.None;
        this.rate = 0;
        this.score = 0;
        this.isFullCombo = false;
        this.clearCount = 0;
        this.failCount = 0;
    }

    public HighScoreData(string folderName, MODE mode, bool isPlusMode)
    {
        this.beforeList = new List<HighScoreRecord>();
        this.folderName = folderName;
        this.mode = mode;
        this.isPlusMode = isPlusMode;

        this.rank = RANK.None;
        this.rate = 0;
        this.score = 0;
        this.isFullCombo = false;
        this.clearCount = 0;
        this.failCount = 0;
    }

    /// <summary>
    /// Keeps at most 10 records; the oldest, at index 0, is dropped before the new one is added.
    /// </summary>
    public void OnRecord(ResultData result)
    {
        HighScoreRecord record = new HighScoreRecord(result);
        if(this.beforeList.Count >= 10)
        {
            this.beforeList.RemoveAt(0);
        }
        this.beforeList.Add(record);
    }
}

[Serializable]
public class UserRecord : IBundle
{
    [Header("User Info")]
    public int storyClearCount;
    public long playTime;
    
    #region 하이스코어 관련
    public List<HighScoreData> highscoreList;
    #endregion
    #region 마지막으로 선택한 곡 정보
    [Serializable]
    public class LastSelectedMusic
    {
        public NORMAL_CATEGORY category;
        public string musicName;
        public MODE mode;

        public LastSelectedMusic()
        {
            this.category = NORMAL_CATEGORY.All;
            this.musicName = string.Empty;
            this.mode = MODE.Messi;
        }

        public LastSelectedMusic(NORMAL_CATEGORY category, string musicName, MODE mode)
        {
            this.category = category;
            this.musicName = musicName;
            this.mode = mode;
        }
    }
    [Header("Music List")]
    public LastSelectedMusic lastSelected;
    public List<string> playedRandomList;
    #endregion

    #region 숨겨진 곡 플레이 여부 저장
    [Header("Hidden")]
    public List<string> playedHiddenList;
    #endregion

    #region 기타 함수
    public UserRecord()
    {
        this.highscoreList = new List<HighScoreData>();
        this.storyClearCount = 0;
        this.playTime = 0;
        this.playedRandomList = new List<string>();
        this.playedHiddenList = new List<string>();
        this.lastSelected = new LastSelectedMusic();
    }

    /// <summary>
    /// Find-or-create: a missing combination is added to highscoreList, but not saved here, so
    /// later calls return and update that same entry.
    /// </summary>
    public HighScoreData GetHighScore(string rootFileName, MODE mode, bool isPlusMode)
    {
        for(int i=0;i < highscoreList.Count;i++)
        {
            var data = highscoreList[i];
            if(data.folderName == rootFileName && data.mode == mode && data.isPlusMode == isPlusMode)
            {
                return highscoreList[i];
            }
        }
        // Ready Scene 등 유저 데이터가 없을 경우
        HighScoreData newCreateData = new HighScoreData(rootFileName, mode, isPlusMode);
        highscoreList.Add(newCreateData);
        return newCreateData;
    }

    /// <summary>
    /// True if any mode of the song has been cleared or failed; entries that GetHighScore only
    /// created, with both counts zero, do not count.
    /// </summary>
    public bool IsPlayMusic(string rootFileName)
    {
        for (int i = 0; i < highscoreList.Count; i++)
        {
            var data = highscoreList[i];
            if (data.folderName == rootFileName && data.clearCount + data.failCount > 0)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns true and remembers the name only on its first sighting; the list is not saved here.
    /// </summary>
    public bool IsPlayHiddenForce(string hiddenName)
    {
        if (!playedHiddenList.Contains(hiddenName))
        {
            playedHiddenList.Add(hiddenName);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each field only ever rises and is compared separately, so a stored best can mix values from
    /// different plays. noteScore is replaced whenever any field improved. The old values are
    /// copied into the result before updating, and clearCount rises on every call. The return value
    /// reports any improvement, including rank or full combo alone.
    /// </summary>
    public bool OnRecord(ResultData result, bool isPlusMode)
    {
        var user = User.Instance;
        HighScoreData highScoreData = GetHighScore(user.selectedBundle.rootFileName, user.selectedBundle.sheet.mode, isPlusMode);

        // 신기록 체크
        bool isUpdate = false;
        // 클리어 수 증가
        highScoreData.clearCount++;
        // 신기록이던 아니던, 이전 기록 기입
        result.oldHighScore.noteScore = highScoreData.noteScore;
        result.oldHighScore.rate = highScoreData.rate;
        result.oldHighScore.score = highScoreData.score;

        // RANK 체크
        if (highScoreData.rank < result.rank)
        {
            highScoreData.rank = result.rank;
            isUpdate = true;
        }
        if (highScoreData.rate < result.rate)
        {
            highScoreData.rate = result.rate;
            result.isNewRate = true;
            isUpdate = true;
        }
        if (highScoreData.score < result.score)
        {
            highScoreData.score = result.score;
            result.isNewScore = true;
            isUpdate = true;
        }
        if (result.isFullCombo && !highScoreData.isFullCombo)
        {
            highScoreData.isFullCombo = true;
            isUpdate = true;
        }

        if (isUpdate)
        {
            highScoreData.noteScore = result.noteScore;
        }

        highScoreData.OnRecord(result);

        Save();
        return isUpdate;
    }

    /// <summary>
    /// Gives an unranked entry RANK.Mark and never overwrites an existing rank.
    /// </summary>
    public void OnRecordEquip(bool isPlusMode)
    {
        var user = User.Instance;
        HighScoreData highScoreData = GetHighScore(user.selectedBundle.rootFileName, user.selectedBundle.sheet.mode, isPlusMode);
        if(highScoreData.rank == RANK.None)
        {
            highScoreData.rank = RANK.Mark;
        }

        Save();
    }

    public void OnFailRecord(bool isPlusMode)
    {
        var user = User.Instance;
        HighScoreData highScoreData = GetHighScore(user.selectedBundle.rootFileName, user.selectedBundle.sheet.mode, isPlusMode);
        highScoreData.failCount++;

        Save();
    }

    public void OnPlayTimeRecord(int second)
    {
        this.playTime += second;

        Save();
    }

    /// <summary>
    /// Picks a random song whose level lies in the closet's range, skipping the songs in the
    /// recent-play history. If every candidate is already in the history, the history is cleared
    /// but the most recent one is kept. For example, with pool {A,B,C} and history [A,C,B], only B
    /// is kept, so A or C is picked. A single-song pool clears fully so that song can repeat; an
    /// empty pool makes the final indexing throw.
    /// </summary>
    public PlayMusicBundle GetRandomMusic()
    {
        PlayMusicBundle[] bundles = BundlePackage.allBundles;
        int min = BundlePackage.closet.randomLevelMin;
        int max = BundlePackage.closet.randomLevelMax;
        Debug.Log(string.Format("length:{0}, min:{1}, max:{2}", bundles.Length, min, max));
        List<RandomMusicBundle> normals = BundleHandler.Extract(bundles, min, max);
        string[] totals = normals.Select((RandomMusicBundle m) => m.rootFileName).ToArray();
        string[] played = playedRandomList.Intersect(totals).ToArray();
        if (played.Length >= totals.Length)
        {   // 모두 플레이한 경우 큐를 비워준다
            this.playedRandomList.Clear();
            // 마지막 플레이는 보존 (곡이 하나뿐이면 그 곡을 다시 고른다)
            if (totals.Length > 1) this.playedRandomList.Add(played.Last());
        }
        normals = normals.Where(bundle => !this.playedRandomList.Contains(bundle.rootFileName)).ToList();

        // 리스트 Shuffle 500번 수행
        for(int i=0;i<500;i++)
        {
            int a = UnityEngine.Random.Range(0, normals.Count);
            int b = UnityEngine.Random.Range(0, normals.Count);
            RandomMusicBundle tmp = normals[a];
            normals[a] = normals[b];
            normals[b] = tmp;
        }
        // 셔플된 리스트 에서 하나 꺼내기
        RandomMusicBundle random = normals[UnityEngine.Random.Range(0, normals.Count)];
        string rootFileName = random.rootFileName;
        // Chooses one of the candidate's available modes at random.
        MODE mode = random.mode[UnityEngine.Random.Range(0, random.mode.Length)];

        // The history holds at most 20 names, dropping the oldest first.
        if(playedRandomList.Count >= 20)
        {
            playedRandomList.RemoveAt(0);
        }
        playedRandomList.Add(rootFileName);

        // Returns the matching bundle from allBundles after switching it to the chosen mode.
        var find = bundles.Where(b => b.rootFileName == rootFileName).First();
        find.ChangeMode(mode);
        return find;
    }
    #endregion

    #region Save & Load
    private System.Action onSave;
    /// <summary>
    /// Only the save callback is stored; Save invokes it directly, so calling Save before
    /// registration throws.
    /// </summary>
    public void RegestedEvent(System.Action onSave, System.Action onLoad)
    {
        this.onSave = onSave;
    }
    public void Save()
    {
        onSave();
    }
    #endregion
}
