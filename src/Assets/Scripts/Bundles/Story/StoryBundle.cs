/*
 * Tracks and saves story-mode progress, where the saved storyLevel packs a stage and a wave, and
 * the state setters map the current wave to a story state. GetStory looks dialogue up in
 * memberStory, which only exists after Init has parsed the story text assets, so Init must run
 * first. NewSaveFile starts a new run: the difficulty sets lives, HP and starter cards, and six
 * stages are filled. There are four shuffled member stages of three songs each, whose modes come
 * in sequence from GetModes, then an ISEDOL boss stage and a final WAKGOOD stage. The result is
 * written out with Save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class StoryBundle : SaveBundle<StorySaveData>
{
    #region 난이도별 체력
    /// <summary>
    /// Starting and maximum HP per difficulty; NewSaveFile copies the matching value into both hp
    /// and maxHp.
    /// </summary>
    public static int MAXHP_EASY = 150;
    public static int MAXHP_NORMAL = 100;
    public static int MAXHP_HARD = 80;
    public static int MAXHP_HELL = 50;
    #endregion
    #region Minsu Bundle
    /// <summary>
    /// Pairs a member category with the one song picked for it and switches that song to MODE.Minsu
    /// at construction; only the Hell branch of NewSaveFile builds these.
    /// </summary>
    class MinsuBundle
    {
        public STORY_CATEGORY id;
        public PlayMusicBundle bundle;

        public MinsuBundle(STORY_CATEGORY member, PlayMusicBundle bundle)
        {
            this.id = member;
            this.bundle = bundle;
            this.bundle.ChangeMode(MODE.Minsu);
        }
    }
    #endregion
    #region short-cut methods
    /// <summary>
    /// Three waves per stage, e.g. storyLevel 7 gives stage 2, wave 1. For the new-file value -1,
    /// C# integer division gives stage 0 and the remainder gives wave -1.
    /// </summary>
    public int stageIndex { get { return value.storyLevel / 3; } }
    public int waveIndex { get { return value.storyLevel % 3; } }

    /// <summary>
    /// Valid for storyLevel 0..17 once NewSaveFile has filled all six stage slots.
    /// </summary>
    public Stage GetCurrentStage()
    {
        return value.stages[stageIndex];
    }

    public void StoryInvite()
    {
        value.storyState = STORY_STATE.Invite;
    }

    /// <summary>
    /// Wave 0..2 selects Main1..Main3; any other wave, such as -1 before the first stage, matches
    /// no case and leaves storyState unchanged. StoryWin and StoryDefeat follow the same rule.
    /// </summary>
    public void StoryMain()
    {
        switch(waveIndex)
        {
            case 0: value.storyState = STORY_STATE.Main1; break;
            case 1: value.storyState = STORY_STATE.Main2; break;
            case 2: value.storyState = STORY_STATE.Main3; break;
        }
    }

    public void StoryWin()
    {
        switch (waveIndex)
        {
            case 0: value.storyState = STORY_STATE.Win1; break;
            case 1: value.storyState = STORY_STATE.Win2; break;
            case 2: value.storyState = STORY_STATE.Win3; break;
        }
    }

    public void StoryDefeat()
    {
        switch (waveIndex)
        {
            case 0: value.storyState = STORY_STATE.Defeat1; break;
            case 1: value.storyState = STORY_STATE.Defeat2; break;
            case 2: value.storyState = STORY_STATE.Defeat3; break;
        }
    }


    public void StoryClear()
    {
        value.storyState = STORY_STATE.Clear;
    }

    /// <summary>
    /// Picks the story file key, then the rows for the current storyState. Before the first stage
    /// (storyLevel &lt; 0) the key is "intro"; otherwise it is the lowercased category name, e.g.
    /// LILPA gives "lilpa". The dictionary indexer throws if the key or state is missing.
    /// </summary>
    public StoryRow[] GetStory()
    {
        string key = string.Empty;
        if (value.storyLevel < 0)
        {
            key = "intro";
        }
        else
        {
            key = value.stages[stageIndex].category.ToString().ToLower();
        }
        return memberStory[key].storyRows[value.storyState];
    }
    #endregion
    /// <summary>
    /// Story text assets; Init keys each one by its asset name, so the names must match the keys
    /// GetStory builds.
    /// </summary>
    public TextAsset[] storys;
    public Dictionary<string, Story> memberStory;

    #region 캐릭터 스토리 모드 난이도별 모드 배치
    /// <summary>
    /// Returns 16 modes, or null for a difficulty with no case. NewSaveFile reads them three per
    /// member stage, so the four stages use entries 0..11 in order. In Hell those entries repeat
    /// Wakgood, Wakgood, Minsu, which lines up with each stage's Minsu song sitting third.
    /// </summary>
    public MODE[] GetModes(STORY_DIFFICULT difficult)
    {
        MODE[] modes = null;
        switch (difficult)
        {
            case STORY_DIFFICULT.Easy:
                modes = new MODE[] {
                MODE.Messi, MODE.Messi, MODE.Messi, MODE.Messi, MODE.Messi,
                MODE.Messi, MODE.Messi, MODE.Messi, MODE.Messi, MODE.Angel,
                MODE.Angel, MODE.Angel, MODE.Angel, MODE.None, MODE.None, MODE.Minsu
            };
                break;
            case STORY_DIFFICULT.Normal:
                modes = new MODE[] {
                MODE.Messi, MODE.Messi, MODE.Messi, MODE.Messi, MODE.Angel,
                MODE.Angel, MODE.Angel, MODE.Angel, MODE.Angel, MODE.Angel,
                MODE.Wakgood, MODE.Wakgood, MODE.Wakgood, MODE.None, MODE.None, MODE.Minsu
            };
                break;
            case STORY_DIFFICULT.Hard:
                modes = new MODE[] {
                MODE.Angel, MODE.Angel, MODE.Angel, MODE.Angel, MODE.Angel,
                MODE.Wakgood, MODE.Wakgood, MODE.Wakgood, MODE.Wakgood, MODE.Wakgood,
                MODE.Wakgood, MODE.Wakgood, MODE.Wakgood, MODE.None, MODE.None, MODE.Minsu
            };
                break;
            case STORY_DIFFICULT.Hell:
                modes = new MODE[] {
                MODE.Wakgood,MODE.Wakgood,MODE.Minsu, MODE.Wakgood, MODE.Wakgood,
                MODE.Minsu, MODE.Wakgood, MODE.Wakgood, MODE.Minsu, MODE.Wakgood,
                MODE.Wakgood, MODE.Minsu, MODE.Minsu, MODE.None, MODE.None, MODE.Minsu
            };
                break;
        }
        return modes;
    }
    #endregion
    #region 유저 소지카드 관리
    /// <summary>
    /// Linear scan of the owned cards by id.
    /// </summary>
    public bool IsExistCard(CARD id)
    {
        for (int i=0;i<this.value.haveCards.Count;i++)
        {
            if(this.value.haveCards[i].id == id)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the first owned card with the id, or null when none matches.
    /// </summary>
    public HaveCard GetHaveCard(CARD id)
    {
        for(int i=0;i<this.value.haveCards.Count;i++)
        {
            if(this.value.haveCards[i].id == id)
            {
                return this.value.haveCards[i];
            }
        }
        return null;
    }
    /// <summary>
    /// List.Remove drops only the first element equal to card and does nothing if none is found.
    /// </summary>
    public void RemoveHaveCard(HaveCard card)
    {
        this.value.haveCards.Remove(card);
    }
    #endregion

    #region OVERRIDE - Bundle Init
    /// <summary>
    /// Base initialisation runs first, then the dictionary is rebuilt from the trimmed text of each
    /// asset; Dictionary.Add throws if two assets share a name.
    /// </summary>
    public override void Init(string key, string beforeFile)
    {
        base.Init(key, beforeFile);
        memberStory = new Dictionary<string, Story>();
        foreach(var x in storys)
        {
            memberStory.Add(x.name, new Story(x.text.Trim()));
        }
    }
    #endregion
    #region 스토리 모드 새파일 생성

    /// <summary>
    /// Resets the whole run. Only Easy gets starter cards (Tree and Snail at level 1). When isExist
    /// is false, no stages are built and the fresh six-slot array is saved as is.
    /// </summary>
    public void NewSaveFile(STORY_DIFFICULT difficult, bool isExist)
    {
        this.value.haveCards = new List<HaveCard>();
        this.value.difficult = difficult;
        switch(this.value.difficult)
        {
            case STORY_DIFFICULT.Easy:
                this.value.life = 5;
                this.value.hp = this.value.maxHp = MAXHP_EASY;
                this.value.haveCards.Add(new HaveCard(BundlePackage.resourceBundle.GetCard(CARD.Tree, 1)));
                this.value.haveCards.Add(new HaveCard(BundlePackage.resourceBundle.GetCard(CARD.Snail, 1)));
                break;
            case STORY_DIFFICULT.Normal:
                this.value.life = 3;
                this.value.hp = this.value.maxHp = MAXHP_NORMAL;
                break;
            case STORY_DIFFICULT.Hard:
                this.value.life = 2;
                this.value.hp = this.value.maxHp = MAXHP_HARD;
                break;
            case STORY_DIFFICULT.Hell:
                this.value.life = 1;
                this.value.hp = this.value.maxHp = MAXHP_HELL;
                break;
        }
        // -1 means the intro, so GetStory returns the "intro" rows until the level advances.
        this.value.storyLevel = -1;
        this.value.isBeforeFail = false;
        this.value.stages = new Stage[6];
        this.value.isReadStory = false;
        this.value.isHaveStory = isExist;
        if(isExist)
        {
            // Stage 캐릭터 스테이지 배치
            // 1. [카테고리 TYPE] 섞기
            STORY_CATEGORY[] bases = new STORY_CATEGORY[]
            {
                STORY_CATEGORY.INE,
                STORY_CATEGORY.JINGBURGER,
                STORY_CATEGORY.LILPA,
                STORY_CATEGORY.JURURU,
                STORY_CATEGORY.GOSEGU,
                STORY_CATEGORY.VIICHAN
            };
            // After shuffling, the first four entries form a random pick of four members out of
            // six.
            Tool.Shuffle(bases, UnityEngine.Random.Range(400,900));
            // 2. [카테고리 TYPE] 1 ~ 4번째 까지 4개의 카테고리를 스테이지에 배치
            STORY_CATEGORY[] selected = new STORY_CATEGORY[4];
            for(int i=0;i<4;i++)
            {
                selected[i] = bases[i];
            }
            // listIndex is shared across all stages, so stage k receives list entries 3k, 3k+1 and
            // 3k+2.
            MODE[] list = GetModes(this.value.difficult);
            int listIndex = 0;
            int stageIndex = 0;
            // 3. [모드 TYPE] 게임 모드 셋업 및 신곡 알파벳 순 정렬
            if(this.value.difficult == STORY_DIFFICULT.Hell)
            {
                // Each selected member needs at least one song with a Minsu mode; with none,
                // candidates is empty and indexing it throws.
                MinsuBundle[] minsuList = new MinsuBundle[4];
                int minsuIndex = 0;
                foreach(var member in selected)
                {
                    PlayMusicBundle[] candidates = BundlePackage.allBundles.Where(b => b.info.storyCategory == member && b.IsContains(MODE.Minsu)).ToArray();
                    Tool.Shuffle(candidates, 50);
                    MinsuBundle minsu = new MinsuBundle(member, candidates[UnityEngine.Random.Range(0, candidates.Length)]);
                    minsuList[minsuIndex++] = minsu;
                }
                // Orders the four members by the level of their Minsu song, so stages run from the
                // easiest to the hardest Minsu song.
                Array.Sort(minsuList, (a, b) =>
                {
                    if (a.bundle.sheet.level < b.bundle.sheet.level) return -1;
                    else if (a.bundle.sheet.level > b.bundle.sheet.level) return 1;
                    else return 0;
                });

                foreach (var minsu in minsuList)
                {
                    // Picks two more songs of the same member, excluding the Minsu song; the
                    // category needs at least two others.
                    PlayMusicBundle[] list2 = BundlePackage.allBundles.Where(b => b.info.storyCategory == minsu.id && b.rootFileName != minsu.bundle.rootFileName).ToArray();
                    Tool.Shuffle(list2, 100);
                    PlayMusicBundle[] bundles2 = new PlayMusicBundle[3];
                    for (int j = 0; j < 2; j++)
                    {
                        bundles2[j] = list2[j];
                    }
                    // The Minsu song goes third, so it receives entry 3k+2, which is Minsu in the
                    // Hell list. For example, stage 0 gets Wakgood, Wakgood, Minsu.
                    bundles2[2] = minsu.bundle;
                    for (int j = 0; j < bundles2.Length; j++)
                    {
                        bundles2[j].ChangeMode(list[listIndex++]);
                    }
                    // Within a stage the songs play in ascending level order; the stage stores
                    // only their root file names.
                    bundles2 = bundles2.OrderBy(b => b.sheet.level).ToArray();
                    this.value.stages[stageIndex++] = new Stage(minsu.id, bundles2.Select(b => b.rootFileName).ToArray());
                }
                // 보스 세팅
                this.value.stages[4] = new Stage(STORY_CATEGORY.ISEDOL, new string[] { "Uma legend" });
                // After the fixed boss song in slot 4, the final slot takes a random WAKGOOD song
                // that has a Minsu mode; at least one must exist.
                string[] maestros = BundlePackage.allBundles.Where(b => b.info.storyCategory == STORY_CATEGORY.WAKGOOD && b.IsContains(MODE.Minsu)).Select(b => b.rootFileName).ToArray();
                Tool.Shuffle(maestros, 100);
                this.value.stages[5] = new Stage(STORY_CATEGORY.WAKGOOD, new string[] { maestros[0] });
            }
            else
            {
                foreach(var member in selected)
                {
                    // Outside Hell, each member stage takes three random songs of that member, so
                    // each category needs at least three.
                    PlayMusicBundle[] list2 = BundlePackage.allBundles.Where(b => b.info.storyCategory == member).ToArray();
                    Tool.Shuffle(list2, 100);
                    PlayMusicBundle[] bundles = new PlayMusicBundle[3];
                    for(int i=0;i<3;i++)
                    {
                        bundles[i] = list2[i];
                    }
                    for(int i=0;i< bundles.Length; i++)
                    {
                        // Modes are assigned in the shuffled pick order before the level sort, so
                        // the mode sequence does not follow song difficulty.
                        bundles[i].ChangeMode(list[listIndex++]);
                    }
                    bundles = bundles.OrderBy(b => b.sheet.level).ToArray();
                    this.value.stages[stageIndex++] = new Stage(member, bundles.Select(b => b.rootFileName).ToArray());
                }
                // 1 ~ 4 번째 스테이지 까지 평균 레벨에 따라 Stage 재배치 (Sorting)
                Stage[] stages = new Stage[4];
                // Copies the four member stages so they can be reordered.
                for (int i = 0; i < 4; i++)
                {
                    stages[i] = this.value.stages[i];
                }
                // Sorts stages by the average level of their songs, found by root file name. For
                // example, levels 3, 5, 7 (avg 5) come before 4, 6, 9 (avg 6.33). First throws if
                // a name has no bundle.
                stages = stages.OrderBy(stage => stage.readyList.Average(rootName => BundlePackage.allBundles.Where(b => b.rootFileName == rootName).First().sheet.level)).ToArray();
                // 정렬된 Stage 1 ~ 4 반영
                for (int i = 0; i < 4; i++)
                {
                    this.value.stages[i] = stages[i];
                }

                // 5 번째 스테이지는 보스 캐릭터로 지정
                string[] bosses = BundlePackage.allBundles.Where(b => b.info.storyCategory == STORY_CATEGORY.ISEDOL).Select(b => b.rootFileName).ToArray();
                // The boss slot takes the first ISEDOL song after a shuffle.
                Tool.Shuffle(bosses, 100);
                this.value.stages[4] = new Stage(STORY_CATEGORY.ISEDOL, new string[] { bosses[0] });

                // 6 번째 스테이지는 민수 모드가 있는 곡 중에서 선택
                string[] maestros = BundlePackage.allBundles.Where(b => b.info.storyCategory == STORY_CATEGORY.WAKGOOD && b.IsContains(MODE.Minsu)).Select(b => b.rootFileName).ToArray();
                // As in Hell, the final slot is a random WAKGOOD song with a Minsu mode.
                Tool.Shuffle(maestros, 100);
                this.value.stages[5] = new Stage(STORY_CATEGORY.WAKGOOD, new string[] { maestros[0] });
            }
        }
        // Persists the new run; the setup is saved for both values of isExist.
        this.Save();
    }

    #endregion
    #region 스토리 모드 상황 저장
    public void SaveStory()
    {
        Save();
    }
    #endregion
    #region Reload
    /// <summary>
    /// Reads the saved data back with Load, then writes it again with Save.
    /// </summary>
    public void ReloadStory()
    {
        Load();
        Save();
    }
    #endregion
}
