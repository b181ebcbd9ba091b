/*
 * Wraps Steam achievements and one score leaderboard in a single component that persists across
 * scenes. ReportAchievement reads an achievement's Steam flag, and only when it is unset does it
 * set it, store it and run CheckAllAchievements. That check unlocks the completion achievement
 * once all 29 listed IDs read as unlocked. ReportLeaderboard copies the report into static fields
 * and starts a chain of three asynchronous Steam calls: find the "Score Attack" board, download
 * the current user's entry, then upload the new score when it should replace that entry. Both
 * paths do nothing unless SteamManager reports Steam as initialized.
 */
using Steamworks;
using UnityEngine;

public class Achievement : MonoBehaviour
{
    // 実績定義 --------------------------------------------
    public string eAchievement_Ending_01 = "ACHIEVEMENT_000";           // エンディング1
    public string eAchievement_Ending_02 = "ACHIEVEMENT_001";           // エンディング2
    public string eAchievement_Ending_03 = "ACHIEVEMENT_002";           // エンディング3

    public string eAchievement_Defeat_01 = "ACHIEVEMENT_003";           // ６と５撃破
    public string eAchievement_Defeat_02 = "ACHIEVEMENT_004";           // ７と５撃破
    public string eAchievement_Defeat_03 = "ACHIEVEMENT_005";           // ３と４撃破
    public string eAchievement_Defeat_04 = "ACHIEVEMENT_006";           // ３と６撃破
    public string eAchievement_Defeat_05 = "ACHIEVEMENT_007";           // １と２撃破
    public string eAchievement_Defeat_06 = "ACHIEVEMENT_008";           // ３と３撃破
    public string eAchievement_Defeat_07 = "ACHIEVEMENT_009";           // ウルトラアヤフというボスキャラを倒す
                                                                        //・・・・・・・・・   １ステージごと ・・・・・・・・・・
    public string eAchievement_NoContinue_01 = "ACHIEVEMENT_010";       // ２と５をノーコンティニュークリア
    public string eAchievement_NoContinue_02 = "ACHIEVEMENT_011";       // ７と５をノーコンティニュークリア
    public string eAchievement_NoContinue_03 = "ACHIEVEMENT_012";       // ３と４をノーコンティニュークリア
    public string eAchievement_NoContinue_04 = "ACHIEVEMENT_013";       // ３と６をノーコンティニュークリア
    public string eAchievement_NoContinue_05 = "ACHIEVEMENT_014";       // １と２をノーコンティニュークリア
    public string eAchievement_NoContinue_06 = "ACHIEVEMENT_015";       // ３と３をノーコンティニュークリア
    public string eAchievement_NoContinue_07 = "ACHIEVEMENT_016";       // ４と５をノーコンティニュークリア

    public string eAchievement_OptionMax = "ACHIEVEMENT_017";   // オプションがマックスになる
    public string eAchievement_ShotMax = "ACHIEVEMENT_018";     // ショットタイプがマックスになる

    public string eAchievement_NoEnemy = "ACHIEVEMENT_019";

    // 機体別スコア
    public string eAchievement_Score_600k_01 = "ACHIEVEMENT_020";       // １機目　60万 
    public string eAchievement_Score_600k_02 = "ACHIEVEMENT_021";       // ２機目　60万
    public string eAchievement_Score_600k_03 = "ACHIEVEMENT_022";       // ３機目　60万 

    public string eAchievement_Score_800k_01 = "ACHIEVEMENT_023";       // １機目　80万 
    public string eAchievement_Score_800k_02 = "ACHIEVEMENT_024";       // ２機目　80万
    public string eAchievement_Score_800k_03 = "ACHIEVEMENT_025";       // ３機目　80万 

    public string eAchievement_Score_1000k_01 = "ACHIEVEMENT_026";       // １機目　100万 
    public string eAchievement_Score_1000k_02 = "ACHIEVEMENT_027";       // ２機目　100万
    public string eAchievement_Score_1000k_03 = "ACHIEVEMENT_028";       // ３機目　100万 

    /// <summary>
    /// Callers are not expected to report this one; CheckAllAchievements sets it, and it is left
    /// out of the list that method checks.
    /// </summary>
    public string eAchievement_All = "ACHIEVEMENT_029";                 //すべて実績解除
    //・・・・・・・・・・・・・・・・・・・・・・・・・・・・・   

    // インスペクター ---------------------------------
    // ↑ 外部からセットされるパラメタ ⊂２⊃

    // ↓ インスペクターに表示されるパラメタ ⊂２⊃

    // ↓ インスペクターに表示されないパラメタ ⊂２⊃

    // 変数 Valiables ---------------------------------

    // 定数 Const Variables ---------------------------

    // プライベート変数 Private Variables -------------
    private static int set_Score;       // ハイスコアセット
    /// <summary>
    /// These three statics carry a report from ReportLeaderboard to OnDownload_me across two
    /// asynchronous replies; a new report made before the chain finishes overwrites them, and the
    /// upload then sends whichever values are current.
    /// </summary>
    private static int set_jiki;        // 使用自機
    private static int set_Stage;       // ステージ番号
    private static Achievement _instance;
    // Held until their replies come: a call result that nothing holds may be collected before it.
    private CallResult<LeaderboardFindResult_t> findResult;
    private CallResult<LeaderboardScoresDownloaded_t> downloadResult;
    private CallResult<LeaderboardScoreUploaded_t> uploadResult;

    public static Achievement Instance
    {
        get
        {
            // Access before any scene Achievement has woken creates a bare GameObject with this
            // component; that instance has the default ID strings, not inspector values, and it
            // survives scene loads.
            if (_instance == null)
            {
                var go = new GameObject();
                DontDestroyOnLoad(go);
                go.name = nameof(Achievement);
                _instance = go.AddComponent<Achievement>();
            }

            return _instance;
        }
    }

    private void Awake()
    {
        // The first Achievement to wake becomes the shared instance; later ones are not registered
        // and not destroyed, so they remain as ordinary components that callers of Instance never
        // reach.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    // パブリック関数

    public void init()
    {
    }


    public void Signin()
    {
    }


    public void SilentSignin()
    {
    }


    public void Signout()
    {
    }


    public bool isLogin()
    {
        return false;
    }

    // 実績画面
    public void ShowAchievements()
    {
    }
    // 実績開放　
    public void ReportAchievement(string api_id)
    {


        // Without an initialized Steam API the report is dropped and nothing is queued for later.
        if (!SteamManager.Initialized) { return; }

        bool isAchieved = false;
        SteamUserStats.GetAchievement(api_id, out isAchieved);

        if (!isAchieved)
        {
            Debug.Log(api_id + " の実績開放 直前の状態");

            SteamUserStats.SetAchievement(api_id);
            // SetAchievement changes the flag locally; StoreStats sends it to Steam.
            SteamUserStats.StoreStats();

            // Runs only after a new unlock, so the completion achievement is granted at the moment
            // the last missing one is set.
            CheckAllAchievements();
        }
        else
        {
            Debug.Log(api_id + " は実績開放済み");
        }
    }
    public void ShowLeaderboard()
    {
    }
    public void ReportLeaderboard(int jiki_no, int stage_no, int score)
    {
        if (!SteamManager.Initialized) { return; }
        //--- 一位を作るときはリーダーボードＩＤ、クイックアクセスＩＤを各リーダーボードで２つ作るようにする！
        //--- そうしないと、他のリーダーボードに反映できない！
        if (jiki_no != 0)
        {
            // A player number of 0 skips the leaderboard entirely; any other value is stored
            // before the chain starts.
            set_jiki = jiki_no;
            set_Stage = stage_no;
            set_Score = score;

            findResult = CallResult<LeaderboardFindResult_t>.Create();
            // FindLeaderboard returns a call handle; UploadScore runs when Steam replies, with
            // failure set if the call itself failed.
            findResult.Set(SteamUserStats.FindLeaderboard("Score Attack"), UploadScore);
        }
    }

    private void UploadScore(LeaderboardFindResult_t result, bool failure)
    {
        // Ends the chain when the request failed or no board with that name exists, so no score is
        // sent.
        if (failure || (result.m_bLeaderboardFound == 0)) return;

        CSteamID[] userId = new CSteamID[1];
        userId[0] = SteamUser.GetSteamID();

        // Requests only the current user's entry, so index 0 in OnDownload_me refers to that
        // user's row.
        var hSteamAPICall = SteamUserStats.DownloadLeaderboardEntriesForUsers(result.m_hSteamLeaderboard, userId, 1);
        downloadResult = CallResult<LeaderboardScoresDownloaded_t>.Create();
        downloadResult.Set(hSteamAPICall, OnDownload_me);
    }

    private void OnDownload_me(LeaderboardScoresDownloaded_t result, bool failure)
    {
        bool isUpdateLeaderboardScore;
        LeaderboardEntry_t leaderboardEntry;
        // Two ints, matching the two detail values (player number, stage) that the upload
        // attaches.
        int[] details = new int[2];

        isUpdateLeaderboardScore = false;
        SteamUserStats.GetDownloadedLeaderboardEntry(result.m_hSteamLeaderboardEntries, 0, out leaderboardEntry, details, 2);

        // 現在ランキング登録されているユーザとチェックしているユーザがおなじ？
        if (SteamFriends.GetPersonaName() == SteamFriends.GetFriendPersonaName(leaderboardEntry.m_steamIDUser))
        {
            // The branch compares persona names: when the entry belongs to the current user, only
            // a strictly higher score replaces it, e.g. a stored 650000 and a new 600000 uploads
            // nothing, and equal scores upload nothing; otherwise the report is treated as a first
            // submission.
            if (set_Score > leaderboardEntry.m_nScore)
            {
                //更新
                isUpdateLeaderboardScore = true;
            }
        }
        else
        {
            //初めて
            isUpdateLeaderboardScore = true;
        }
        if (isUpdateLeaderboardScore)
        {
            int[] details2 = new int[2];
            // Details hold the player number at index 0 and the stage at index 1, sent alongside
            // the score.
            details2[0] = set_jiki;
            details2[1] = set_Stage;

            // フォースアップデート（常にアップすること）
            var hSteamAPICall = SteamUserStats.UploadLeaderboardScore(result.m_hSteamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate, set_Score, details2, 2);
            // ForceUpdate makes Steam store this score even when it is lower than the saved one,
            // so the comparison above is the only thing keeping a user's best from being lowered.
            uploadResult = CallResult<LeaderboardScoreUploaded_t>.Create();
            uploadResult.Set(hSteamAPICall, OnUploadScore);
        }
    }

    private void OnUploadScore(LeaderboardScoreUploaded_t result, bool failure)
    {
        // Runs on every upload reply, whether or not the upload failed.
        SteamUserStats.StoreStats();
    }

    // ---------------------------------------------------

    // 全ての実績が解除されているかを調べる
    private void CheckAllAchievements()
    {
        // Holds 29 IDs and leaves out eAchievement_All, so completion never depends on its own
        // state; a new achievement field must be added here as well, or completion will ignore it.
        string[] allUnlockableID = {eAchievement_Ending_01,eAchievement_Ending_02,eAchievement_Ending_03,
                                    eAchievement_Defeat_01, eAchievement_Defeat_02, eAchievement_Defeat_03,
                                    eAchievement_Defeat_04, eAchievement_Defeat_05, eAchievement_Defeat_06,
                                    eAchievement_Defeat_07,  eAchievement_NoContinue_01,
                                    eAchievement_NoContinue_02, eAchievement_NoContinue_03, eAchievement_NoContinue_04,
                                    eAchievement_NoContinue_05, eAchievement_NoContinue_06, eAchievement_NoContinue_07,
                                    eAchievement_OptionMax, eAchievement_ShotMax, eAchievement_NoEnemy,
                                    eAchievement_Score_600k_01, eAchievement_Score_600k_02, eAchievement_Score_600k_03,
                                    eAchievement_Score_800k_01, eAchievement_Score_800k_02, eAchievement_Score_800k_03,
                                    eAchievement_Score_1000k_01, eAchievement_Score_1000k_02, eAchievement_Score_1000k_03
                                    };

        bool isUnlock = false;

        // 一つでも解除されていない実績があれば抜ける 
        for(int i =0;i< allUnlockableID.Length;i++)
        {
            // Returns at the first ID that reads as locked, so no later IDs are queried.
            SteamUserStats.GetAchievement(allUnlockableID[i],out isUnlock);
            if(!isUnlock)
            {
                return;
            }
        }

        // ここまで来た場合、すべての実績が解除されているということ

        // すべて実績の状態をチェック
        bool alllAchievementUnlock = false;
        SteamUserStats.GetAchievement(eAchievement_All, out alllAchievementUnlock);

        // Reading the flag first means an already unlocked completion achievement is only logged,
        // not set and stored again.
        if (!alllAchievementUnlock)
        {
            Debug.Log(eAchievement_All + " の実績開放 直前の状態");

            SteamUserStats.SetAchievement(eAchievement_All);
            SteamUserStats.StoreStats();
        }
        else
        {
            Debug.Log(eAchievement_All + " は実績開放済み");
        }
    }
}
