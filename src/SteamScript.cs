/*
 * When Steam is initialized, logs the user's persona name and app ID, starts an asynchronous
 * search for the "Score Attack" leaderboard and requests current stats. The reply arrives in
 * OnFindLeaderboard, which logs the board's name and entry count, or a warning if no board is
 * found.
 */
using UnityEngine;
using Steamworks;

public class SteamScript : MonoBehaviour
{
    /// <summary>
    /// Held until the reply comes: a call result that nothing holds may be collected before it.
    /// </summary>
    private CallResult<LeaderboardFindResult_t> callResult;

    // Use this for initialization
    void Start()
    {
        if (SteamManager.Initialized)
        {
            Debug.Log(SteamFriends.GetPersonaName());
            Debug.Log("Steamの初期化成功, AppID : " + SteamUtils.GetAppID());

            FindLeaderboard();

            SteamUserStats.RequestCurrentStats();
        }
        else
        {
            Debug.Log("Steamの初期化失敗");
        }
    }

    private void FindLeaderboard()
    {
        Debug.Log("リーダーボードの検索開始");
        callResult = CallResult<LeaderboardFindResult_t>.Create();
        callResult.Set(SteamUserStats.FindLeaderboard("Score Attack"), OnFindLeaderboard);
    }

    private void OnFindLeaderboard(LeaderboardFindResult_t result, bool failure)
    {
        // Treats both a failed call and a reply whose found flag is zero as not found, and returns
        // before the handle is used.
        if (failure || result.m_bLeaderboardFound == 0)
        {
            Debug.LogWarning("リーダーボードが見つかりませんでした");
            return;
        }

        SteamLeaderboard_t handle = result.m_hSteamLeaderboard;
        Debug.Log("リーダーボードの名前 : " + SteamUserStats.GetLeaderboardName(handle));
        Debug.Log(string.Format("リーダーボードに登録されている数 : {0}", SteamUserStats.GetLeaderboardEntryCount(handle)));
    }
}
