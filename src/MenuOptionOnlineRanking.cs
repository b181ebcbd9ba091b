using UnityEngine;
using Steamworks;
using UnityEngine.UI;


#if (!UNITY_ANDROID && !UNITY_IOS && !UNITY_WEBGL )
public class MenuOptionOnlineRanking : MonoBehaviour
{
    [SerializeField] GameObject[] main_win;

    [SerializeField]
    GameObject[] rank_data;
    [SerializeField]
    GameObject me_data;

    private int page_count;

    private LeaderboardScoresDownloaded_t back_result;

    private int load_ok1;
    private int load_ok2;

    // Held until their replies come: a call result that nothing holds may be collected before it.
    private CallResult<LeaderboardFindResult_t> findResult;
    private CallResult<LeaderboardScoresDownloaded_t> entriesResult;
    private CallResult<LeaderboardScoresDownloaded_t> meResult;

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        page_count = 0;
        FindLeaderboard();
    }

    void OnDisable()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // スクロールアップ
        if (InputApp.isAllSelect(InputEx.Btn.UP) == true)
        {
            page_count -= 1;
            if (0 > page_count)
            {
                page_count = 90;
                var last_count = back_result.m_cEntryCount - 10;
                if (0 > last_count)
                {
                    last_count = 0;
                }
                if (last_count < page_count)
                {
                    page_count = last_count;
                }
            }
            AllRankingSet(back_result, page_count);
        }
        // スクロールダウン
        if (InputApp.isAllSelect(InputEx.Btn.DOWN) == true)
        {
            page_count += 1;
            var last_count = back_result.m_cEntryCount - 10;
            if (0 > last_count)
            {
                last_count = 0;
            }
            if (last_count < page_count)
            {
                page_count = 0;
            }
            AllRankingSet(back_result, page_count);
        }

        if (2 == load_ok1 && 2 == load_ok2)
        {
            main_win[0].SetActive(false);
            main_win[1].SetActive(false);
            main_win[2].SetActive(true);
            main_win[3].SetActive(true);

            load_ok1 = 3;
            load_ok2 = 3;
        }
    }

    void FindLeaderboard()
    {
        load_ok1 = 0;
        load_ok2 = 0;
        main_win[0].SetActive(true);
        main_win[1].SetActive(false);
        main_win[2].SetActive(false);
        main_win[3].SetActive(false);


        var hSteamAPICall = SteamUserStats.FindLeaderboard("Score Attack");
        findResult = CallResult<LeaderboardFindResult_t>.Create();
        findResult.Set(hSteamAPICall, DownloadEntries);
        }

    void DownloadEntries(LeaderboardFindResult_t result, bool failure)
    {
        // 結果が取得できなかったら抜ける
        if (failure == true || result.m_bLeaderboardFound == 0)
        {
            return;
        }
        load_ok1 = 1;
        load_ok2 = 1;
        main_win[0].SetActive(false);
        main_win[1].SetActive(true);
        main_win[2].SetActive(false);
        main_win[3].SetActive(false);


        // ランキングをダウンロードする; 今回は最大100人
        var hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries(
            result.m_hSteamLeaderboard,	// お気に入りのランキングの名前
            ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal,
            0,		// ここからダウンロードする（上位から数えて）
            100		// 最後にダウンロードする。上位から数えて。10000は上限
        );
        Debug.Log("順位の取得開始");
        entriesResult = CallResult<LeaderboardScoresDownloaded_t>.Create();
        entriesResult.Set(hSteamAPICall, OnDownloadEntriese);

        // ユーザー情報だけ取ってくる
        var userIDs = new CSteamID[] { SteamUser.GetSteamID() };
        var hSteamAPICall2 = SteamUserStats.DownloadLeaderboardEntriesForUsers(
            result.m_hSteamLeaderboard,     // お気に入りのランキングの名前
            userIDs,							// ユーザのID
            userIDs.Length						// 何人分か
        );
        meResult = CallResult<LeaderboardScoresDownloaded_t>.Create();
        meResult.Set(hSteamAPICall2, OnDownload_me);
    }


    void OnDownloadEntriese(LeaderboardScoresDownloaded_t result, bool failure)
    {
        // ダウンロードが失敗したら抜ける
        if (failure) return;

        back_result = result;

        page_count = 0;

        AllRankingSet(result, page_count);
        
    }

    void AllRankingSet(LeaderboardScoresDownloaded_t result, int start_page_count)
    {

        for (int i = 0; i < 10; i++)
        {
            Text rank = rank_data[i].transform.Find("rank").gameObject.GetComponent<Text>();
            Text member_name = rank_data[i].transform.Find("name").gameObject.GetComponent<Text>();
            Text jiki = rank_data[i].transform.Find("jiki").gameObject.GetComponent<Text>();
            Text stage = rank_data[i].transform.Find("stage").gameObject.GetComponent<Text>();
            Text score = rank_data[i].transform.Find("score").gameObject.GetComponent<Text>();
            GameObject jiki_image = rank_data[i].transform.Find("jiki_image").gameObject;

            int count = i + start_page_count;

            if (count < result.m_cEntryCount)
            {


                // ここが順位情報の取得
                var entry = new LeaderboardEntry_t();
                var details = new int[2];
                SteamUserStats.GetDownloadedLeaderboardEntry(
                    result.m_hSteamLeaderboardEntries,
                    count,
                    out entry,
                    details,
                    2
                );

                string jiki_str = "";

                if (1 == details[0])
                {
                    jiki_str = "APACHE";
                    jiki_image.transform.Find("image1").gameObject.SetActive(true);
                    jiki_image.transform.Find("image2").gameObject.SetActive(false);
                    jiki_image.transform.Find("image3").gameObject.SetActive(false);
                }
                else if (2 == details[0])
                {
                    jiki_str = "COMANCHE";
                    jiki_image.transform.Find("image1").gameObject.SetActive(false);
                    jiki_image.transform.Find("image2").gameObject.SetActive(true);
                    jiki_image.transform.Find("image3").gameObject.SetActive(false);
                }
                else if (3 == details[0])
                {
                    jiki_str = "HOKUM";
                    jiki_image.transform.Find("image1").gameObject.SetActive(false);
                    jiki_image.transform.Find("image2").gameObject.SetActive(false);
                    jiki_image.transform.Find("image3").gameObject.SetActive(true);
                }
                else
                {
                    jiki_image.transform.Find("image1").gameObject.SetActive(false);
                    jiki_image.transform.Find("image2").gameObject.SetActive(false);
                    jiki_image.transform.Find("image3").gameObject.SetActive(false);
                }

                rank.text = entry.m_nGlobalRank + ".";
                member_name.text = SteamFriends.GetFriendPersonaName(entry.m_steamIDUser);
                jiki.text = jiki_str;
                stage.text = (details[1] / 8 + 1) + "-" + (details[1] % 8 + 1);
                score.text = entry.m_nScore + "";
            }
            else
            {
                jiki_image.transform.Find("image1").gameObject.SetActive(false);
                jiki_image.transform.Find("image2").gameObject.SetActive(false);
                jiki_image.transform.Find("image3").gameObject.SetActive(false);

                rank.text = "";
                member_name.text = "";
                jiki.text = "";
                stage.text = "";
                score.text = "";
            }
        }

        load_ok1 = 2;


    }


    void OnDownload_me(LeaderboardScoresDownloaded_t result, bool failure)
    {
        // ダウンロードが失敗したら抜ける
        if (failure) return;

        Text rank = me_data.transform.Find("rank").gameObject.GetComponent<Text>();
        Text member_name = me_data.transform.Find("name").gameObject.GetComponent<Text>();
        Text jiki = me_data.transform.Find("jiki").gameObject.GetComponent<Text>();
        Text stage = me_data.transform.Find("stage").gameObject.GetComponent<Text>();
        Text score = me_data.transform.Find("score").gameObject.GetComponent<Text>();
        GameObject jiki_image = me_data.transform.Find("jiki_image").gameObject;



        // ここが順位情報の取得
        var entry = new LeaderboardEntry_t();
        var details = new int[2];
        SteamUserStats.GetDownloadedLeaderboardEntry(result.m_hSteamLeaderboardEntries, 0, out entry, details, 2);

        if (SteamFriends.GetPersonaName() == SteamFriends.GetFriendPersonaName(entry.m_steamIDUser))
        {

            string jiki_str = "";

            if (1 == details[0])
            {
                jiki_str = "APACHE";
                jiki_image.transform.Find("image1").gameObject.SetActive(true);
                jiki_image.transform.Find("image2").gameObject.SetActive(false);
                jiki_image.transform.Find("image3").gameObject.SetActive(false);
            }
            else if (2 == details[0])
            {
                jiki_str = "COMANCHE";
                jiki_image.transform.Find("image1").gameObject.SetActive(false);
                jiki_image.transform.Find("image2").gameObject.SetActive(true);
                jiki_image.transform.Find("image3").gameObject.SetActive(false);
            }
            else if (3 == details[0])
            {
                jiki_str = "HOKUM";
                jiki_image.transform.Find("image1").gameObject.SetActive(false);
                jiki_image.transform.Find("image2").gameObject.SetActive(false);
                jiki_image.transform.Find("image3").gameObject.SetActive(true);
            }
            else
            {
                jiki_image.transform.Find("image1").gameObject.SetActive(false);
                jiki_image.transform.Find("image2").gameObject.SetActive(false);
                jiki_image.transform.Find("image3").gameObject.SetActive(false);
            }

            rank.text = entry.m_nGlobalRank + ".";
            member_name.text = SteamFriends.GetFriendPersonaName(entry.m_steamIDUser);
            jiki.text = jiki_str;
            stage.text = (details[1] / 8 + 1) + "-" + (details[1] % 8 + 1);
            score.text = entry.m_nScore + "";
        }
        else
        {
            jiki_image.transform.Find("image1").gameObject.SetActive(false);
            jiki_image.transform.Find("image2").gameObject.SetActive(false);
            jiki_image.transform.Find("image3").gameObject.SetActive(false);

            rank.text = "";
            member_name.text = "";
            jiki.text = "";
            stage.text = "";
            score.text = "";
        }


        load_ok2 = 2;

    }
}
#endif
