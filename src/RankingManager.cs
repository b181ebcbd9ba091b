/*
 * Keeps the top ten scores for each of seven difficulty tables, stores them in the user save as
 * text, and runs the ranking screen. Ranking holds one table and does the insertion and lookup.
 * The static methods reach the single registered RankingManager, which Start fills from the save
 * and each score update writes back through Save. Init shows the table for the difficulty just
 * played, and IEAlideInAnim reveals its rows and marks where each player's new entry landed, while
 * the RankingAnim background scenes cycle through CallEnd. T_CallInit and UpdateTitle show the
 * same tables from the title, with left and right changing the difficulty shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RankingManager : ScreenBase
{
    public static RankingManager _instance;
    /// <summary>
    /// 11 means no place in the table. Valid places are 0 to 9, and isRanking treats anything below
    /// 11 as ranked.
    /// </summary>
    public int p1_rank = 11;
    public int p2_rank = 11;
    private const int maxRank = 10;
    Ranking[] ranking;

    private static RankingManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Number of difficulty tables. The saved text holds one '~'-separated block per table.
    /// </summary>
    private static int MAXDIFF
    {
        get { return 7; }
    }

    public static bool isRanking
    {
        get
        {
            if (Instance == null)
            {
                return false;
            }
            return Instance.p1_rank < 11 || Instance.p2_rank < 11;
        }
    }

    public class Ranking
    {
        public class RankingData
        {
            public int name_1 = -1, name_2 = -1, name_3 = -1;
            /// <summary>
            /// These defaults stay when Set receives an empty string: names -1, jiki and around 1,
            /// stage and score 0.
            /// </summary>
            public int jiki = 1, around = 1, stage;
            public int score;

            public override string ToString()
            {
                // Serialised as name_1+name_2+name_3_jiki_around_stage_score, the same layout Set
                // reads back.
                return name_1 + "+" + name_2 + "+" + name_3 + "_" + jiki + "_" + around + "_" + stage + "_" + score;
            }

            public bool Set(string data)
            {
                // An empty string keeps the defaults and returns false. Any other string needs
                // three '+'-separated names followed by four '_'-separated integers, or int.Parse
                // or the array indexing throws.
                if (data == "") return false;

                string[] target = data.Split('_');
                string[] nameTarget = target[0].Split('+');

                name_1 = int.Parse(nameTarget[0]);
                name_2 = int.Parse(nameTarget[1]);
                name_3 = int.Parse(nameTarget[2]);
                jiki = int.Parse(target[1]);
                around = int.Parse(target[2]);
                stage = int.Parse(target[3]);
                score = int.Parse(target[4]);

                return true;
            }
        }
        public RankingData[] rankingData;
        /// <summary>
        /// A new table is filled with fixed placeholder rows whose scores run from 10000 down to
        /// 1000 in steps of 1000.
        /// </summary>
        public Ranking()
        {
            rankingData = new RankingData[maxRank];
            int score = 10000;
            for (int i = 0; i < maxRank; i++)
            {
                rankingData[i] = new RankingData();
                rankingData[i].Set("25+28+18_2_1_1_" + score);
                score -= 1000;
            }
        }

        public string GetRanking()
        {
            string data = "";
            for (int i = 0; i < maxRank; i++)
            {
                data += rankingData[i].ToString() + "|";
            }
            // Rows are joined with '|', and TrimEnd drops the trailing separator.
            data = data.TrimEnd('|');
            return data;
        }

        public void SetRanking(string data)
        {
            if (rankingData == null) { rankingData = new RankingData[maxRank]; }

            // Rows missing from the saved text get the constructor's placeholder at the score for
            // their slot. With only 3 saved rows, slot 3 gets 7000 and slot 9 gets 1000. Saved
            // rows beyond ten are ignored.
            int score = 10000;
            string[] target = data.Split('|');
            for (int i = 0; i < maxRank; i++)
            {
                rankingData[i] = new RankingData();
                if (target.Length <= i)
                {
                    rankingData[i].Set("25+28+18_2_1_1_"+ score);
                }
                else
                {
                    rankingData[i].Set(target[i]);
                }
                score -= 1000;
            }
        }

        /// <summary>
        /// Returns the place from 0 to 9 that the score entered, or 11 when it beat no row, in
        /// which case the table is unchanged.
        /// </summary>
        public int UpdateRanking(int score, int jiki, int around, int stage ,params int[] name)
        {
            int selectID = 11;

            for(int i = 0; i < maxRank; i++)
            {
                // The comparison is strict, so a score equal to an existing one goes below it.
                if (rankingData[i].score < score)
                {
                    selectID = i;
                    break;
                }
            }

            if (selectID != 11)
            {
                RankingData newData = new RankingData();

                string target = "";
                // Name parts beyond those passed are stored as -1. The parts are built into the
                // same text form that Set parses.
                for (int i = 0; i < 3; i++)
                {
                    if (name.Length > i)
                    {
                        target += name[i] + "+";
                    }
                    else
                    {
                        target += "-1" + "+";
                    }
                }
                target = target.TrimEnd('+');
                target += "_" + jiki + "_" + around + "_" + stage + "_" + score;

                newData.Set(target);

                // Shifts rows down from selectID, carrying each displaced row into the next slot,
                // and the old last row falls off. With the default scores and a new 5500, selectID
                // is 5: the rows from 5000 to 2000 move to slots 6 to 9, and 1000 is dropped.
                for (int i = selectID; i < maxRank; i++)
                {
                    RankingData data = rankingData[i];
                    rankingData[i] = newData;
                    newData = data;
                }

            }

            return selectID;
        }

        /// <summary>
        /// Uses the same test as the insertion loop in UpdateRanking but leaves the table
        /// unchanged.
        /// </summary>
        public bool CheckRankingInsert(int score)
        {
            for (int i = 0; i < rankingData.Length; i++)
            {
                if (rankingData[i].score < score)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the row matching both the score and all three name ids. It returns the last match,
        /// or 11 if there is none, and name must hold at least three ids.
        /// </summary>
        public int CheckRankingData(int score ,int[] name)
        {
            int rankID = 11;
            for (int i = 0;i < rankingData.Length; i++)
            {
                if (rankingData[i].score == score 
                    && rankingData[i].name_1 == name[0] 
                    && rankingData[i].name_2 == name[1] 
                    && rankingData[i].name_3 == name[2])
                {
                    rankID = i;
                }
            }
            return rankID;
        }
    }

    [SerializeField]
    private RankingSheet[] sheetList;

    [SerializeField]
    private CanvasGroup p1Selecter;
    [SerializeField]
    private CanvasGroup p2Selecter;

    [SerializeField]
    private GameObject canvas;

    /// <summary>
    /// Index of the difficulty table currently on screen.
    /// </summary>
    int viewRanking;

    [SerializeField]
    private Color inColor, outColor;

    [SerializeField]
    private Image image;

    [SerializeField]
    private GameObject[] sceneObject;

    /// <summary>
    /// StartID picks the first background scene, and callID is the scene currently shown.
    /// </summary>
    public int StartID;
    private int callID;

    /// <summary>
    /// Last submitted score and name for each player, used by IEAlideInAnim to find that player's
    /// row again after the table has been updated.
    /// </summary>
    int p1_score;
    int[] p1_name;
    int p2_score;
    int[] p2_name;

    private bool isCallScene;

    [SerializeField]
    [Header("Title表示時使用")]
    private GameObject multRankingCanvas;
    [SerializeField]
    private RankingSheet[] multRankingSheet;
    [SerializeField]
    private Scriptableobject_Difficulty difficultyData;
    [SerializeField]
    private Text difficultyLabel;
    public bool isCallTitle;
    UnityAction backAct;

    protected override void Awake()
    {
        base.Awake();
        // Only the first instance registers. A later one removes just this component and leaves
        // its GameObject in place.
        if (Instance == null)
        {
            _instance = this;

            // Pulls StartID back inside the sceneObject array.
            if (sceneObject.Length <= StartID)
            {
                StartID = sceneObject.Length - 1;
            }

            for (int i = 0;i < sceneObject.Length; i++)
            {
                // Each background scene reports the end of its animation to CallEnd, which fades
                // to another scene. Every scene starts hidden, so each one needs a RankingAnim.
                sceneObject[i].GetComponent<RankingAnim>().EndAction = CallEnd;
                sceneObject[i].SetActive(false); 
            }

            callID = StartID;
            p1_rank = 11;
            p1_score = 0;
            p1_name = null;
            p2_rank = 11;
            p2_score = 0;
            p2_name = null;
        }
        else
        {
            Destroy(this);
            return;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // SetRanking and the score methods return early while ranking is null, so saved rankings
        // cannot be loaded or scores recorded until this has run.
        ranking = new Ranking[MAXDIFF];
        for (int i = 0; i < ranking.Length; i++)
        {
            ranking[i] = new Ranking();
        }

        SaveUser.loadLocalUserSaveData();

        SetRanking(SaveUser.RankingData);
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            _instance = null;
        }
    }

    void CallEnd()
    {
        StartCoroutine("IECallEnd");
    }

    IEnumerator IECallEnd()
    {
        // Fades the overlay image to inColor over about a second, because each frame adds
        // deltaTime clamped to 1. It then swaps scenes and fades to outColor the same way.
        float delta = 0f;
        Color c = image.color;
        while (delta < 1f)
        {
            image.color = Color.Lerp(c, inColor, delta);
            delta += Mathf.Clamp01(Time.deltaTime);
            yield return 0;
        }
        image.color = inColor;

        yield return 0;

        sceneObject[callID].SetActive(false);

        // Draws again until the pick differs from the scene just hidden, so the same scene never
        // plays twice in a row.
        int select = callID;
        while (select == callID)
        {
            select = UnityEngine.Random.Range(0, sceneObject.Length);
            
        }

        callID = select;
        sceneObject[callID].SetActive(true);

        yield return 0;
        c = image.color;
        delta = 0f;
        while (delta < 1f)
        {
            image.color = Color.Lerp(c, outColor, delta);
            delta += Mathf.Clamp01(Time.deltaTime);
            yield return 0;
        }
        image.color = outColor;
        yield return 0;


    }

    public override void Init()
    {    
        SoundManager.StopBossSE("ALL DELETE SE");
        SoundManager.CallBGM("Ranking", false);

        sceneObject[callID].SetActive(true);

        // The table shown is the one for the difficulty just played.
        viewRanking = PlayerInfo.difficulty;

        // sheetList must hold at least maxRank rows.
        for (int i = 0; i < maxRank; i++)
        {
            sheetList[i].Set(ranking[viewRanking].rankingData[i]);
        }

        canvas.SetActive(true);

        StartCoroutine("IEAlideInAnim");
    }

    IEnumerator IEAlideInAnim()
    {
        // Recovers each player's place by searching for the stored score and name.
        p1_rank = ranking[viewRanking].CheckRankingData(p1_score, p1_name);
        p2_rank = ranking[viewRanking].CheckRankingData(p2_score, p2_name);
        p1Selecter.alpha = 0f;
        if (p1_rank > -1 && p1_rank < sheetList.Length)
        {
            p1Selecter.transform.position = sheetList[p1_rank].transform.position;
            // Moves the marker one unit below the row, in local space.
            p1Selecter.transform.localPosition += new Vector3(0f, -1f, 0f);
        }
        else
        {
            // A player without a place gets its marker parked far off screen.
            p1Selecter.transform.position = new Vector3(0f, 1000f, 0f);
        }
        p2Selecter.alpha = 0f;
        if (p2_rank > -1 && p2_rank < sheetList.Length)
        {
            p2Selecter.transform.position = sheetList[p2_rank].transform.position;
            p2Selecter.transform.localPosition += new Vector3(0f, -1f, 0f);
        }
        else
        {
            p2Selecter.transform.position = new Vector3(0f, 1000f, 0f);
        }

        // Opens rows from the bottom place up, waiting each time for the row's open animation to
        // finish. Just before a player's row opens, that player's marker appears between two
        // half-second pauses.
        for (int i = sheetList.Length - 1; i >= 0; i--)
        {
            if(i == p1_rank)
            {
                yield return new WaitForSeconds(0.5f);
                p1Selecter.alpha = 1f;
                yield return new WaitForSeconds(0.5f);
            }
            if (i == p2_rank)
            {
                yield return new WaitForSeconds(0.5f);
                p2Selecter.alpha = 1f;
                yield return new WaitForSeconds(0.5f);
            }
            Animator anim = sheetList[i].GetComponent<Animator>();
            anim.Play("rankingSheet@open");

            yield return 0;
            AnimatorStateInfo aInfo;
            do
            {
                yield return 0;
                aInfo = anim.GetCurrentAnimatorStateInfo(0);
            } while (aInfo.normalizedTime < 1.0f);
        }

        if(p1Selecter.alpha > 0f)
        {
            p1Selecter.alpha = 1f;
        }
        if (p2Selecter.alpha > 0f)
        {
            p2Selecter.alpha = 1f;
        }

        // Holds the finished table for five seconds or until any player presses OK, then returns
        // to the main screen.
        float st_time = Time.time;
        while (Mathf.Abs(st_time - Time.time) < 5f)
        {
            if (InputApp.isOKWithAll())
            {
                break;
            }
            yield return null;
        }

        ScreenManager.ChangeScreen(ScreenData.Screen.Main);
    }

    public override void Close() {
        
        // Later opens start from the first background scene. Clearing the ranks and stored results
        // also makes isRanking false.
        StartID = 0;
        for (int i = 0; i < sceneObject.Length; i++)
        {
            sceneObject[i].SetActive(false); 
        }
        canvas.SetActive(false);
        p1_rank = 11;
        p2_rank = 11;
        p1_name = null;
        p1_score = 0;
        p2_name = null;
        p2_score = 0;
        StopCoroutine("IECallEnd");
        StopCoroutine("IEAlideInAnim");
    }

    private void Update()
    {
        UpdateTitle();
    }

    public static string GetRanking()
    {
        string data = "";

        if (Instance == null)
        {
            return data;
        }

        // Builds placeholder tables if Start has not run yet, so saving still produces all seven
        // blocks.
        if (Instance.ranking == null)
        {
            Instance.ranking = new Ranking[MAXDIFF];
            for (int i = 0; i < MAXDIFF; i++)
            {
                Instance.ranking[i] = new Ranking();
            }
        }

        for (int i = 0; i < Instance.ranking.Length; i++)
        {
            data += Instance.ranking[i].GetRanking() + "~";
        }
        data = data.TrimEnd('~');
        return data;
    }

    public static void SetRanking(string rankingStr)
    {
        // Each table is rebuilt, and tables missing from the saved text keep the placeholder rows.
        // An empty string changes nothing.
        if (Instance == null || Instance.ranking == null || rankingStr == string.Empty) return;

        string[] data = rankingStr.Split('~');

        for (int j = 0; j < MAXDIFF; j++)
        {
            Instance.ranking[j] = new Ranking();
            if (data.Length > j)
            {
                Instance.ranking[j].SetRanking(data[j]);
            }
        }
    }

    public static void UpdateRankingDataP1(int difficulty, int score, int jiki ,int stage, params int[] name)
    {
        if (Instance == null || Instance.ranking == null) return;

        if (difficulty < 0 || difficulty >= MAXDIFF) return;

        // PlayerInfo.stageAround is stored as the around field. The place, score and name are kept
        // for the reveal, and the whole ranking is saved at once.
        Instance.p1_rank =  Instance.ranking[difficulty].UpdateRanking(score, jiki ,PlayerInfo.stageAround ,stage, name);

        Instance.p1_score = score;
        Instance.p1_name = name;
        Save();
    }

    public static void UpdateRankingDataP2(int difficulty, int score, int jiki, int stage, params int[] name)
    {
        if (Instance == null || Instance.ranking == null) return;

        if (difficulty < 0 || difficulty >= MAXDIFF) return;

        Instance.p2_rank = Instance.ranking[difficulty].UpdateRanking(score, jiki, PlayerInfo.stageAround, stage, name);

        Instance.p2_score = score;
        Instance.p2_name = name;
        Save();
    }

    public static bool CheckRankingInsert(int score ,int difficulty)
    {
        if (Instance == null || Instance.ranking == null) return false;

        if (difficulty < 0 || difficulty >= MAXDIFF) return false;

        return Instance.ranking[difficulty].CheckRankingInsert(score);
    }

    /// <summary>
    /// Rewrites the full ranking text into SaveUser and then calls its local save.
    /// </summary>
    static void Save()
    {
        SaveUser.RankingData = GetRanking();
        SaveUser.saveLocalUserSaveData();
    }

    /// <summary>
    /// ランキングデバッグ用
    /// </summary>
    public static void ResetRanking()
    {
        if (Instance == null) return;
        Instance.ranking = new Ranking[MAXDIFF];
        for (int i = 0; i < Instance.ranking.Length; i++)
        {
            Instance.ranking[i] = new Ranking();
        }
        Save();
    }

    public static bool T_CallInit(UnityAction _backAct)
    {
        SetRanking(SaveUser.RankingData);

        if (Instance == null) return false;

        // The title view opens on table 3 and shows multRankingCanvas instead of the result
        // canvas.
        Instance.viewRanking = 3;
        Instance.T_UpdateDifficulty();
        Instance.canvas.SetActive(false);
        Instance.multRankingCanvas.SetActive(true);
        Instance.isCallTitle = true;
        Instance.backAct = _backAct;
        return true;
    }

    private void UpdateTitle()
    {
        if (!isCallTitle) return;

        // Cancel from either player closes the title view and runs the callback passed to
        // T_CallInit. Left and right are still read in the same frame.
        if (InputApp.isCancel(1) || InputApp.isCancel(2))
        {
            isCallTitle = false;

            if (backAct != null)
            {
                backAct();
            }

            Instance.multRankingCanvas.SetActive(false);
        }

        if (InputApp.isAllSelect(InputEx.Btn.LEFT))
        {
            viewRanking--;
            T_UpdateDifficulty();
            SoundManager.CallSE("CURSOR");
        }

        if (InputApp.isAllSelect(InputEx.Btn.RIGHT))
        {
            viewRanking++;
            T_UpdateDifficulty();
            SoundManager.CallSE("CURSOR");
        }
    }

    private void T_UpdateDifficulty()
    {
        // The index wraps around: left from 0 shows table 6, and right from 6 shows table 0.
        if (viewRanking < 0)
        {
            viewRanking = MAXDIFF - 1;
        }
        if(viewRanking  >= MAXDIFF)
        {
            viewRanking = 0;
        }

        for (int i = 0; i < maxRank; i++)
        {
            multRankingSheet[i].Set(ranking[viewRanking].rankingData[i]);
        }

        // difficultyData.setData needs an entry for each of the seven tables.
        difficultyLabel.text = difficultyData.setData[viewRanking].name;
    }
}
