/*
 * Drives the ending screen. Load gathers each player's cleared-stage records and builds stripped,
 * hidden copies of the bosses. Init starts IEPlay, which pages through the records showing scores,
 * times and the matching boss model with fades, then plays the thank-you, the-end and game-over
 * cards. During game over it runs ranking name entry for each qualifying player, waits for both
 * entries and a button press, then moves to the ranking or main screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;
using shooting;

public class SceneEndingManager : ScreenBase
{
    [SerializeField]
    private Transform modelParent;

    [SerializeField]
    private GameObject uiMain;
    [SerializeField]
    private GameObject thankYou;
    [SerializeField]
    private GameObject theEnd;
    [SerializeField]
    private GameObject gameOver;
    [SerializeField]
    private EndingPlayerScoreUI uiP1;
    [SerializeField]
    private EndingPlayerScoreUI uiP2;
    [SerializeField]
    private EndingStageNumberUI uiStage;
    [SerializeField]
    private EndingTimeNumberUI uiTime;
    [SerializeField]
    private ColorMove fadeUI;
    [SerializeField]
    private ColorMove fadeModel;

    /// <summary>
    /// スコア用画像(使用していない場合Nullが入る)
    /// </summary>
    [SerializeField]
    private Sprite[] numberSpriteScore;
    /// <summary>
    /// ステージ用画像(使用していない場合Nullが入る)
    /// </summary>
    [SerializeField]
    private Sprite[] numberSpriteStage;

    /// <summary>
    /// Ending table loaded in Load and unloaded in Close; GetEndingData reads it, so lookups need
    /// it loaded.
    /// </summary>
    private Scriptableobject_Ending data;

    /// <summary>
    /// P1プレイヤー撃破スコアリスト
    /// </summary>
    private SCORE[] p1_score;
    /// <summary>
    /// P2プレイヤー撃破スコアリスト
    /// </summary>
    private SCORE[] p2_score;

    /// <summary>
    /// True while Load runs; IEPlay waits on it before showing anything.
    /// </summary>
    private bool isLoading;


    [SerializeField]
    private RankingInput p1_ranking;
    [SerializeField]
    private RankingInput p2_ranking;

    /// <summary>
    /// Set by each ranking coroutine while its player enters a name; IEPlay keeps the game-over
    /// card up until both flags are false.
    /// </summary>
    private bool isRankingWait_p1;
    private bool isRankingWait_p2;
    /// <summary>
    /// 初期化
    /// </summary>
    public override void Load()
    {
        isLoading = true;
        // Must be loaded before CreateBossObject, which looks up each stage in this table.
        data = (Scriptableobject_Ending)Common.Load("Data/ENDING_DATA");

        p1_score = PlayerInfo.p1_clear_stage_list;
        p2_score = PlayerInfo.p2_clear_stage_list;

        uiMain.SetActive(false);
        theEnd.SetActive(false);
        thankYou.SetActive(false);
        gameOver.SetActive(false);

        // ボスモデルの生成
        CreateBossObject();

        base.Load();
        isLoading = false;

        p1_ranking.Clear();
        p2_ranking.Clear();
    }

    /// <summary>
    /// 開始
    /// </summary>
    public override void Init()
    {
        // 開始演出
        StartCoroutine(IEPlay());
        base.Init();
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void Close()
    {
        p1_score = null;
        p2_score = null;

        // The asset came from Common.Load, so it is released here and the reference is cleared.
        Resources.UnloadAsset(data);
        data = null;
        base.Close();
    }

    /// <summary>
    /// 指定したステージのエンディングデータを取得する
    /// </summary>
    private ENDING? GetEndingData(string stage)
    {
        // A null or empty stage has no ending data.
        if (string.IsNullOrEmpty(stage))
        {
            return null;
        }

        // Returns the first entry, in array order, whose stage text occurs inside the given name
        // rather than equalling it; with entries "A" then "AB", the name "AB" matches "A".
        for (int i = 0; i < data.setData.Length; i++)
        {
            if (stage.Contains(data.setData[i].stage))
            { 
                return data.setData[i];
            }
        }
        return null;
    }

    /// <summary>
    /// ボスモデルの生成
    /// </summary>
    private void CreateBossObject()
    {
        if (p1_score != null)
        {
            for (int i = 0; i < p1_score.Length; i++)
            {
                CreateBossObjectEx(p1_score[i].stage);
            }
        }
        
        if(p2_score != null)
        {
            for (int i = 0; i < p2_score.Length; i++)
            {
                CreateBossObjectEx(p2_score[i].stage);
            }
        }
    }

    /// <summary>
    /// ボスモデルの生成(共通処理部)
    /// </summary>
    private void CreateBossObjectEx(string stage)
    {
        // A stage cleared by both players is built once, because a child with that name already
        // exists.
        if(modelParent.Find(stage)!=null)
        { 
            return;
        }

        ENDING? e = GetEndingData(stage);
        if (e == null || e.Value.bossPrefab == null)
        {
            return;
        }
        // The prefab is deactivated around Instantiate so the copy is created inactive and its
        // scripts do not start before they are stripped; the prefab's own active state is restored
        // afterwards.
        bool wasActive = e.Value.bossPrefab.activeSelf;
        e.Value.bossPrefab.SetActive(false);
        Transform model = GameObject.Instantiate(e.Value.bossPrefab).transform;
        model.SetParent(modelParent);
        model.localPosition = e.Value.position;
        model.localEulerAngles = e.Value.rotation;
        model.localScale = e.Value.scale;
        // Naming the copy after the stage lets the check above and IEPlay find it with
        // modelParent.Find.
        model.name = stage;
        e.Value.bossPrefab.SetActive(wasActive);

        // All scripts, animators and colliders are removed so the copy is only a static model;
        // Destroy takes effect at the end of the frame, and the model stays inactive until IEPlay
        // shows it.
        MonoBehaviour[] lsMono = model.GetComponentsInChildren<MonoBehaviour>(true);
        for (int j = 0; j < lsMono.Length; j++)
        {
            Destroy(lsMono[j]);
            lsMono[j] = null;
        }
        Animator[] lsAnim = model.GetComponentsInChildren<Animator>(true);
        for (int j = 0; j < lsAnim.Length; j++)
        {
            Destroy(lsAnim[j]);
            lsAnim[j] = null;
        }

        Collider[] lsCollider = model.GetComponentsInChildren<Collider>(true);
        for (int j = 0; j < lsCollider.Length; j++)
        {
            Destroy(lsCollider[j]);
            lsCollider[j] = null;
        }

        model.gameObject.SetActive(false);
    }

    /// <summary>
    /// エンディング開始演出
    /// </summary>
    IEnumerator IEPlay()
    {
        // ロード終了待ち
        while (isLoading)
        {
            yield return null;
        }

        uiMain.SetActive(true);

        // ボスリスト
        if (p1_score != null||p2_score!=null)
        {
            // The stage pages play only when at least one player has clear records; otherwise the
            // screen goes straight to the thank-you card.
            SoundManager.CallBGM(2, false);

            // Loops over the longer list; e.g. P1 with 3 stages and P2 with 2 gives 3 pages, and
            // the last page shows P1 only.
            int max = Mathf.Max(p1_score!=null ? p1_score.Length:0, p2_score!=null ? p2_score.Length:0);
            for (int i = 0; i < max; i++)
            {
                uiP1.isView = p1_score != null && i< p1_score.Length;
                uiP2.isView = p2_score != null && i < p2_score.Length;

                if (uiP1.isView)
                {
                    uiP1.SetValueShotDown(p1_score[i].shotDown, numberSpriteScore);
                    uiP1.SetValueScore(p1_score[i].score, numberSpriteScore);
                }

                if (uiP2.isView)
                {
                    uiP2.SetValueShotDown(p2_score[i].shotDown, numberSpriteScore);
                    uiP2.SetValueScore(p2_score[i].score, numberSpriteScore);
                }
                uiStage.SetNumber(i + 1, numberSpriteStage);
                // The page time is the larger of the shown players' times, with a hidden player
                // counting as 0.
                uiTime.SetTime(Mathf.Max(uiP1.isView ? p1_score[i].time : 0, uiP2.isView ? p2_score[i].time : 0), numberSpriteScore);

                // ボスモデルのオブジェクトの表示
                string stage = uiP1.isView ? p1_score[i].stage : uiP2.isView ? p2_score[i].stage : null;
                // The stage comes from P1 when shown, otherwise from P2, so a page showing both
                // players displays only P1's stage model.
                var e = GetEndingData(stage);
                Transform model = null;
                if (e != null)
                {
                    model = modelParent.Find(stage);
                    if (model != null)
                    {
                        model.gameObject.SetActive(true);
                    }
                }
                yield return null;

                // 開始演出
                if (i == 0)
                {
                    // The first page fades the whole UI in, while later pages reverse the model
                    // fade that ended the previous page; each page then holds for 5 seconds past
                    // the fade.
                    fadeUI.Play();
                    yield return new WaitForSeconds(fadeUI.playTime + 5f);
                }
                else
                {
                    fadeModel.PlayReverse();
                    yield return new WaitForSeconds(fadeModel.playTime + 5f);
                }

                // 終了演出
                if (i == max - 1)
                {
                    // The last page fades the whole UI out rather than only the model layer, so a
                    // single page both fades the UI in and fades it out.
                    fadeUI.PlayReverse();
                    yield return new WaitForSeconds(fadeUI.playTime + 0.25f);
                }
                else
                {
                    fadeModel.Play();
                    yield return new WaitForSeconds(fadeModel.playTime + 0.1f);
                }


                // ボスモデルのオブジェクトの非表示
                if (model != null)
                {
                    // Hidden after the fade so the next page's model is shown alone.
                    model.gameObject.SetActive(false);
                }
            }
        }

        // ボスモデルの削除
        uiMain.SetActive(false);
        yield return new WaitForSeconds(2f);
        // Destroy is deferred to the end of the frame, so the children stay in place and indexing
        // by i over childCount reaches each one.
        for (int i = 0; i < modelParent.childCount; i++)
        {
            Destroy(modelParent.GetChild(i).gameObject);
        }

        

        // Thank you...
        SoundManager.CallBGM(3,false);


        thankYou.SetActive(true);
        fadeUI.Play();
        yield return new WaitForSeconds(fadeUI.playTime + 2f);
        fadeUI.PlayReverse();
        yield return new WaitForSeconds(fadeUI.playTime + 0.25f);
        thankYou.SetActive(false);

        // The End
        theEnd.SetActive(true);
        fadeUI.Play();
        yield return new WaitForSeconds(fadeUI.playTime + 2f);

        // ランキング入力
        PlayerUI.stageRNumber++;

        // StartCoroutine runs each ranking coroutine up to its first yield immediately, so their
        // wait flags are already set when the game-over wait checks them; name entry proceeds
        // while the cards fade.
        StartCoroutine("IERankingInput_p1");
        StartCoroutine("IERankingInput_p2");

        // GAME OVER
        fadeUI.PlayReverse();
        yield return new WaitForSeconds(fadeUI.playTime + 0.25f);
        theEnd.SetActive(false);

        gameOver.SetActive(true);
        fadeUI.Play();
        yield return new WaitForSeconds(fadeUI.playTime);

        // Game over stays on screen until both players have finished name entry or timed out.
        while (isRankingWait_p1||isRankingWait_p2)
        {
            yield return null;
        }

        
        bool isTap = false;
        while (!isTap)
        {
            // Any of OK, CANCEL, RR or RL dismisses the screen, checked once per frame.
            if (InputApp.isAllSelect(InputEx.Btn.OK) || InputApp.isAllSelect(InputEx.Btn.CANCEL)|| InputApp.isAllSelect(InputEx.Btn.RR)|| InputApp.isAllSelect(InputEx.Btn.RL))
            {
                isTap = true;
            }
            yield return null;
        }
        fadeUI.PlayReverse();
        yield return new WaitForSeconds(fadeUI.playTime + 0.25f);
        gameOver.SetActive(false);

        if (RankingManager.isRanking)
        {
            // ランキング演出へ
            ScreenManager.ChangeScreen(ScreenData.Screen.Ranking);
        }
        else
        {
            // タイトルシーンへ
            ScreenManager.ChangeScreen(ScreenData.Screen.Main);
        }
    }

    /// <summary>
    /// ランキング入力(1p)
    /// </summary>
    IEnumerator IERankingInput_p1()
    {
        // Entry opens only for a nonzero score that RankingManager accepts for the current
        // difficulty; otherwise the flag stays false and the coroutine ends at once.
        if (RankingManager.CheckRankingInsert(PlayerInfo.p1_score, PlayerInfo.difficulty) && PlayerInfo.p1_score!=0)
        {
            p1_ranking.Init();
            isRankingWait_p1 = true;
            float waitTimer = 10f; // 10秒放置でエントリー
            // _Update returns true once entry is complete, which ends the loop; any input resets
            // the idle timer to 10 seconds.
            while (!p1_ranking._Update(waitTimer, false))
            {
                if (p1_ranking.isInput)
                {
                    waitTimer = 10f;
                }
                else
                {
                    // Each frame's unscaled delta is capped at 1 second, so a long stall costs at
                    // most 1 second of the countdown.
                    waitTimer -= Mathf.Clamp01(Time.unscaledDeltaTime);
                }

                if (waitTimer < 0)
                {
                    // On timeout the current entry is committed, and one frame later _Update runs
                    // once more before the loop ends.
                    p1_ranking.Commit(false);
                    yield return null;
                    p1_ranking._Update(waitTimer, false);
                    yield return null;
                    break;
                }

                yield return null;
            }
        }
        isRankingWait_p1 = false;
    }
    /// <summary>
    /// ランキング入力(2p)
    /// </summary>
    IEnumerator IERankingInput_p2()
    {
        // Follows the same flow as the P1 coroutine, using p2_ranking and passing true where P1
        // passes false.
        if (RankingManager.CheckRankingInsert(PlayerInfo.p2_score, PlayerInfo.difficulty) && PlayerInfo.p2_score != 0)
        {
            p2_ranking.Init();
            isRankingWait_p2 = true;
            float waitTimer = 10f; // 10秒放置でエントリー
            while (!p2_ranking._Update(waitTimer, true))
            {
                if (p2_ranking.isInput)
                {
                    waitTimer = 10f;
                }
                else
                {
                    waitTimer -= Mathf.Clamp01(Time.unscaledDeltaTime);
                }

                if (waitTimer < 0)
                {
                    p2_ranking.Commit(true);
                    yield return null;
                    p2_ranking._Update(waitTimer, true);
                    yield return null;
                    break;
                }

                yield return null;
            }
        }
        isRankingWait_p2 = false;
    }

    /// <summary>
    /// 数字の画像の代入
    /// </summary>
    public static bool SetNumberSprite(int value, Image[] numbers, Sprite[] numberSprite, bool isRight = false, bool isPushZero = false)
    {
        // Digit count comes from the decimal text; e.g. 12345 gives 5.
        int length = value.ToString().Length;
        bool isMax = length > numbers.Length; // 表示可能な桁数を超えているか

        // When there are more digits than images, the value is clamped to all nines and the method
        // returns true; e.g. 12345 on 3 images becomes 999.
        if (isMax)
        {
            value = 0;
            for (int i = 0; i < numbers.Length; i++)
            {
                value *= 10;
                value += 9;
            }
            length = numbers.Length;
        }

        if (isRight)
        { 
           // Right-aligned: fills from the last image leftwards, and an image shows if isPushZero
           // is set, it is the last image, or digits remain. E.g. 105 on 4 images shows a blank,
           // then 1, 0, 5.
           for (int i = numbers.Length - 1; i >= 0; i--)
           {
                numbers[i].enabled = isPushZero||(i == (numbers.Length - 1) || value != 0);
                numbers[i].sprite = numberSprite[(value % 10)];
                value /= 10;
            }
        }
        else
        {
            // Left-aligned: only the first length images are shown, holding the digits in order;
            // e.g. 105 on 4 images shows 1, 0, 5 and a blank last image.
            for (int i = numbers.Length - 1; i >= 0; i--)
            {
                numbers[i].enabled = i < length;
                if (numbers[i].enabled)
                {
                    numbers[i].sprite = numberSprite[(value % 10)];
                    value /= 10;
                }
            }
        }
        return isMax;
    }
}
