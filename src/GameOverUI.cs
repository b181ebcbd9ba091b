/*
 * Shows the end-of-play screen, which is either a continue countdown or a final game-over panel.
 * OpenUI pauses the game and picks the panel from the credit count. The continue panel runs the
 * IEContinue coroutine, which counts down in real time while scrolling an advice line. Taps, the
 * Yes/No buttons and gamepad input in UpdateNX change isContinue or continueLimitTimer, and the
 * coroutine reads them each frame to decide its outcome. Closing the game-over panel moves to the
 * ranking or main screen, and the panel also reports score achievements and the leaderboard.
 */
using shooting;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ゲームオーバー表示
/// </summary>
public class GameOverUI : MonoBehaviour
{
    // UI
    [SerializeField]
    private GameObject gameOverUI;

    /// <summary>
    /// Shown when credits remain; most input handlers check its activeSelf to know which panel is
    /// current.
    /// </summary>
    [SerializeField]
    private GameObject continueUI;

    [SerializeField]
    private Text textAdvice;

    /// <summary>
    /// Added to the advice text's anchored position every frame, so the scroll speed depends on
    /// frame rate rather than on Time.timeScale.
    /// </summary>
    [SerializeField]
    private float moveSpeedAdvice = 1f;

    [SerializeField]
    private Scriptableobject_Advice adviceData;

    [SerializeField]
    private GameObject buttonPause;

    /// <summary>
    /// One object per remaining second; the array length sets the countdown's length in seconds,
    /// and only the element for the current whole second is shown.
    /// </summary>
    [SerializeField]
    private GameObject[] continueCounter;


    /// <summary>
    /// Holds Time.timeScale from before OpenUI set it to 0.
    /// </summary>
    private float tmpTimeScale;

    // コンティニュー時間
    private float continueLimitTimer;

    // コンティニューフラグ
    private bool isContinue;

    /// <summary>
    /// Set when the app is paused or resumed so the countdown skips one decrement on the next
    /// running frame, which keeps the long real-time gap from the suspension off the timer.
    /// </summary>
    private bool counterLock;

    // 雑学
    private List<string> adviceList;

    // ネクスト用
    private enum SELECTOR
    {
        /// <summary>
        /// MIN and MAX are bounds used by UpdateNX to wrap the cursor between Yes and No.
        /// </summary>
        MIN = -1,

        Yes,
        No,

        MAX
    }
    private SELECTOR selector;

    // ボタン用
    public UnityAction clickActOK;
    /// <summary>
    /// Invoked by OnTapButtonYes and OnTapButtonNo after their own state change, and only while the
    /// continue panel is visible.
    /// </summary>
    public UnityAction clickActNG;

    /// <summary>
    /// Start
    /// </summary>
    private void Start()
    {
        // The panel starts hidden and is shown only through OpenUI.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
        // While the option menu is open, taps, scrolling and gamepad input are all ignored.
        if (OptionMenu.Instance != null && OptionMenu.Instance.gameObject.activeSelf)
        {
            return;
        }

        if (Input.GetMouseButtonUp(0))
        {
            // 全員が待機中
            if (Rensaren.Singleton<PlayerUI>.Instance.isAllWaiting())
            {
                OnTapScreen();
            }
        }

        // 雑学
        if (continueUI.activeSelf)
        {
            if (textAdvice != null)
            {
                textAdvice.rectTransform.anchoredPosition += Vector2.left * moveSpeedAdvice;
            }
        }


        // ゲームパッド
        UpdateNX();
    }

    /// <summary>
    /// アプリケーションが中断状態から復帰した時
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        // Unity calls this both when pausing and when resuming, and the flag is set either way.
        counterLock = true;
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    private void CloseUI()
    {
        gameObject.SetActive(false);

        // On the continue path the panel is only hidden, and this method leaves Time.timeScale
        // unchanged.
        if (!isContinue)
        {
            if (RankingManager.isRanking)
            {
                Time.timeScale = 1;
                ScreenManager.ChangeScreen(ScreenData.Screen.Ranking);
            }
            else
            {
				Time.timeScale = 1;
                ScreenManager.ChangeScreen(ScreenData.Screen.Main);
            }
        }
    }

    /// <summary>
    /// 開く
    /// </summary>
    public void OpenUI(int credit)
    {
        gameObject.SetActive(true);

        // Time.timeScale is 0 while either panel is open, so the countdown must use unscaled time.
        tmpTimeScale = Time.timeScale;

        Time.timeScale = 0;

        // Clears any earlier choice so a new IEContinue loop does not end on its first frame.
        isContinue = false;
        // クレジットが残っていたらコンテニュー画面
        if (0 < credit)
        {
            OpenContinue();
        }
        else
        {
            OpenGameOver();
        }
    }

    /// <summary>
    /// ゲームオーバー画面
    /// </summary>
    private void OpenGameOver()
    {
        // Credits and the timer are zeroed; a zero timer makes the gamepad OK button act as a
        // screen tap instead of pressing Yes or No.
        PlayerInfo.credit = 0;

        continueLimitTimer = 0;

        SetResult();

        gameOverUI.SetActive(true);
        continueUI.SetActive(false);
    }

    /// <summary>
    /// 結果をセットする
    /// </summary>
    private void SetResult()
    {
        //ゲーム終了時に、スコアを送る
        if (1000000 < PlayerUI.P1_Score)
        {
            switch (PlayerInfo.playChara_p1)
            {
                case (PlayerInfo.selectIDs.apache):
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_1000k_02);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_800k_02);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_02);
                    break;
                case (PlayerInfo.selectIDs.comanche):
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_1000k_01);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_800k_01);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_01);
                    break;
                case (PlayerInfo.selectIDs.hokum):
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_1000k_03);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_800k_03);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_03);
                    break;
            }
        }
        else if (800000 < PlayerUI.P1_Score)
        {
            switch (PlayerInfo.playChara_p1)
            {
                case (PlayerInfo.selectIDs.apache):
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_800k_02);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_02);
                    break;
                case (PlayerInfo.selectIDs.comanche):
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_800k_01);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_01);
                    break;
                case (PlayerInfo.selectIDs.hokum):
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_800k_03);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_03);
                    break;
            }
        }
        else if (600000 < PlayerUI.P1_Score)
        {
            switch (PlayerInfo.playChara_p1)
            {
                case (PlayerInfo.selectIDs.apache):
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_02);
                    break;
                case (PlayerInfo.selectIDs.comanche):
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_01);
                    break;
                case (PlayerInfo.selectIDs.hokum):
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_03);
                    break;
            }
        }

        // The leaderboard is posted only in score-attack mode, keyed by the character index and
        // the current stage.
        if (PlayerInfo.scoreAttack)
        {
            Achievement.Instance.ReportLeaderboard((int)PlayerInfo.playChara_p1, PlayerInfo.stageUnderWay,
                                                   PlayerUI.P1_Score);
        }
    }

    /// <summary>
    /// コンテニュー画面
    /// </summary>
    private void OpenContinue()
    {
        SetAdviceText();

        gameOverUI.SetActive(false);
        continueUI.SetActive(true);

        // The countdown runs as a coroutine so it can wait frame by frame while the game is
        // paused.
        StartCoroutine(IEContinue());

        // ネクスト用
        InitNX();
    }

    /// <summary>
    /// Counts down in real seconds, refreshing the counter image each frame, and on exit either
    /// closes the panel to continue or switches to the game-over panel.
    /// </summary>
    IEnumerator IEContinue()
    {
        // カウンタリセット
        continueLimitTimer = continueCounter.Length;

        while (continueLimitTimer > 0 && !isContinue)
        {
            // オプションがないなら経過

            // 画像処理
            int shownIndex = Mathf.FloorToInt(continueLimitTimer);
            if (shownIndex >= continueCounter.Length)
            {
                shownIndex = continueCounter.Length - 1;
            }

            if (shownIndex < 0)
            {
                shownIndex = 0;
            }

            for (int j = 0; j < continueCounter.Length; j++)
            {
                continueCounter[j].SetActive(j == shownIndex);
            }

            // The frame wait comes before the decrement, so a Yes or No press during that frame is
            // seen by the loop condition.
            yield return 0;

            bool isSeared = Rensaren.Singleton<PlayField>.Instance != null ? Rensaren.Singleton<PlayField>.Instance.isShotSeared : false;
            bool isOption = OptionMenu.Instance != null ? OptionMenu.Instance.gameObject.activeSelf : false; // オプション画面を開いたら経過しなくなる
            bool isSceneChange = Rensaren.Singleton<ScreenManager>.Instance != null ? Rensaren.Singleton<ScreenManager>.Instance.isSceneChange : false;

            bool isRunning = false;
            if (isSeared || isSceneChange)
            {
                if (!isOption)
                {
                    isRunning = true;
                }
            }
            else
            {
                if (!isOption)
                {
                    isRunning = true;
                }
            }

            // The timer advances only while the option menu is closed.
            if (isRunning)
            {
                // ロック中
                if (counterLock)
                {
                    counterLock = false;
                }
                else
                {
                    // コンテニュータイマー
                    continueLimitTimer -= Mathf.Clamp01(Time.unscaledDeltaTime);
                }
            }
        }

        if (isContinue)
        {
            CloseUI();
        }
        else
        {
            // ゲームオーバー表示にする
            OpenGameOver();

            // A countdown that ran out or was refused ends the continue for enemies and forces the
            // ranking.
            EnemyParameter.OnEndContinue();
            Rensaren.Singleton<PlayerUI>.Instance.EnForceRanking();
        }
    }

    /// <summary>
    /// 続けるボタンを押した
    /// </summary>
    public void OnTapButtonYes()
    {
        if (continueUI.activeSelf)
        {
            // Only sets the flag; the coroutine sees it after its current frame and calls CloseUI.
            isContinue = true; // 続けるフラグを立てる  CloseUIで

            if (clickActOK != null)
            {
                clickActOK.Invoke();
            }
        }
    }

    /// <summary>
    /// 続けないボタンを押した
    /// </summary>
    public void OnTapButtonNo()
    {
        if (continueUI.activeSelf)
        {
            // The loop then stops and takes the game-over path, just as when time runs out.
            continueLimitTimer = 0; // タイマーを0にしてゲームオーバー表示

            if (clickActNG != null)
            {
                clickActNG.Invoke();
            }
        }
    }

    /// <summary>
    /// 画面をタップしたとき
    /// </summary>
    private void OnTapScreen()
    {
        // ゲームオーバー表示中
        if (gameOverUI.activeSelf)
        {
            CloseUI();
        }
        else if (continueUI.activeSelf)
        {
            // Skips the rest of the current second, for example 7.6 becomes 7.0. Tapping again
            // once time has passed drops it to the next whole second, so repeated taps speed up
            // the countdown.
            continueLimitTimer = Mathf.Floor(continueLimitTimer);
        }
    }

    /// <summary>
    /// 雑学を流す
    /// </summary>
    private void SetAdviceText()
    {
        // ステージクリア時
        AdvicePoint advicePoint = AdvicePoint.Stage;

        // stageUnderWay is compared as a zero-based index, so the last stage is allStageCount
        // minus one.
        if ((PlayerInfo.stageUnderWay + 1) == PlayerInfo.allStageCount)
        {
            // 最終ステージ
            advicePoint = AdvicePoint.FinalStage;
        }

        // A no-shot state in either player overrides the stage or final-stage choice.
        if ((ObjectPlayer<Player1>.instance != null) && !ObjectPlayer<Player1>.instance.isCreditShot)
        {
            // ノーショット
            advicePoint = AdvicePoint.NoShot;
        }

        if ((ObjectPlayer<Player2>.instance != null) && !ObjectPlayer<Player2>.instance.isCreditShot)
        {
            // ノーショット
            advicePoint = AdvicePoint.NoShot;
        }

        // If no entry matches, GetAdviceText returns null, and the concatenation below treats null
        // as an empty string, leaving only the spacers.
        string advice = GetAdviceText(advicePoint);

        string space = "　　　　　　　　";

        // Eight copies joined by spacer runs give a long strip for the leftward scroll; the
        // position is reset so each opening scrolls from the start.
        textAdvice.text = advice + space + advice + space + advice + space + advice + space +
                          advice + space + advice + space + advice + space + advice;

        textAdvice.rectTransform.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// 雑学の取得
    /// </summary>
    private string GetAdviceText(AdvicePoint advicePoint)
    {
        // The list is only a scratch buffer, filled with the matching entries and cleared before
        // returning.
        if (adviceList == null)
        {
            adviceList = new List<string>();
        }

        for (int i = 0; i < adviceData.setData.Length; i++)
        {
            if (adviceData.setData[i].advicePoint == advicePoint)
            {
                adviceList.Add(adviceData.setData[i].text);
            }
        }

        if (adviceList.Count <= 0)
        {
            return null;
        }

        // The integer overload of Random.Range excludes its upper bound, so every index in the
        // list can be chosen.
        int number = Random.Range(0, adviceList.Count);

        string text = adviceList[number];

        adviceList.Clear();

        return text;
    }

    // ゲームパッド
    private void InitNX()
    {
        // The cursor starts on Yes each time the continue panel opens.
        selector = SELECTOR.Yes;
        SelectButton();
    }

    private void UpdateNX()
    {
        SELECTOR oldSelector = selector;

        if (InputApp.isAllSelect(InputEx.Btn.LEFT))
        {
            selector--;

            // Moving left past Yes wraps to No, and moving right past No wraps to Yes.
            if (selector < SELECTOR.MIN + 1)
            {
                selector = SELECTOR.No;
            }
        }
        else if (InputApp.isAllSelect(InputEx.Btn.RIGHT))
        {
            selector++;

            if (SELECTOR.MAX - 1 < selector)
            {
                selector = SELECTOR.Yes;
            }
        }

        // 上下でも選択はでるが、前回の選択ボタンなので、色味が変わらない
        if (InputApp.isAllSelect(InputEx.Btn.UP) || InputApp.isAllSelect(InputEx.Btn.DOWN))
        {
            // Reapplies the current selection, because up and down can move the EventSystem focus
            // to another control.
            SelectButton();
        }

        if (oldSelector != selector)
        {
            SelectButton();

            SoundManager.CallSE("CURSOR");
        }

        if (InputApp.isOKWithAll())
        {
            // A positive timer means the continue panel is counting down; otherwise, as on the
            // game-over panel, OK behaves like a tap.
            if (0 < continueLimitTimer)
            {
                switch (selector)
                {
                    case (SELECTOR.Yes):
                        OnTapButtonYes();
                        break;
                    case (SELECTOR.No):
                        OnTapButtonNo();
                        break;
                }
            }
            else
            {
                if (Rensaren.Singleton<PlayerUI>.Instance.isAllWaiting())
                {
                    OnTapScreen();
                }
            }
        }
        else if (InputApp.isAllSelect(InputEx.Btn.CANCEL))
        {
            // Cancel always acts like a tap: it closes the game-over panel or skips to the next
            // whole second of the countdown.
            if (Rensaren.Singleton<PlayerUI>.Instance.isAllWaiting())
            {
                OnTapScreen();
            }
        }
    }

    private void SelectButton()
    {
        // Clearing the selection before setting it again refreshes the button highlight even when
        // the same object is reselected.
        EventSystem.current.SetSelectedGameObject(null);

        GameObject go = null;
        switch (selector)
        {
            case (SELECTOR.Yes):
                // Buttons are looked up by child path under this object, so renaming or moving
                // them in the hierarchy breaks the selection.
                go = transform.Find("Continue/ButtonYes").gameObject;
                break;
            case (SELECTOR.No):
                go = transform.Find("Continue/ButtonNo").gameObject;
                break;
        }

        EventSystem.current.SetSelectedGameObject(go);
    }
}
