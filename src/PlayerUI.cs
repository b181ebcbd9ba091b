/*
 * Holds each player's score, bomb gauge, stamina and option-bullet count behind static properties
 * on the singleton instance, and draws them every frame through two nested Player view objects, p1
 * and p2. Each Player runs a small state machine (press start, credit wait, character select,
 * play, continue, continue wait, ranking). Player.Update advances it, and ViewChange switches the
 * visible UI objects whenever the state changes. The outer Update first decides, per player,
 * whether countdowns and inputs may run this frame, then updates both players and redraws their
 * numbers. A game over travels in steps: OpenGameOverUI sets isGameOver, Player.Update moves to
 * CONTINUE, and the GameOverUI buttons set flags that CONTINUE_WAIT consumes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// プレイヤーのゲーム内処理を行うコンポーネント
/// </summary>
public class PlayerUI : Rensaren.Singleton<PlayerUI>
{
    //残機
    private int _p1_score = 0;	//必ずPublicのプロパティを使用すること
    /// <summary>
    /// Update reads these backing fields directly when drawing, so a value written here without
    /// going through a property would be shown without its clamping.
    /// </summary>
    private int _p1_bomb = 0;		//必ずPublicのプロパティを使用すること
    private int _p1_stamina = 0;	//必ずPublicのプロパティを使用すること
    private int _p1_optionbult = 0;		//必ずPublicのプロパティを使用すること

    /// <summary>
    /// プレイヤーのスコア数
    /// </summary>
    public static int P1_Score
    {
        get
        {
            // With no PlayerUI instance in the scene, the getter reports 0 and the setter drops
            // the value, so callers never need their own null check.
            if (Instance == null)
                return 0;
            return Instance._p1_score;
        }
        set
        {
            if (Instance == null)
                return;
            int tmp = value;
            // Negative values become 0, and anything at or above Common.DAT_SCORE_COUNTER_STOP is
            // held at that cap, so points added past the cap leave the score pinned there.
            if (tmp <= 0)
                tmp = 0;
            if (tmp >= Common.DAT_SCORE_COUNTER_STOP)
                tmp = Common.DAT_SCORE_COUNTER_STOP;
            Instance._p1_score = tmp;
        }
    }

    /// <summary>
    /// プレイヤーのボムゲージ
    /// </summary>
	public static int P1_Bomb
    {
        get
        {
            if (Instance == null)
                return 0;
            return Instance._p1_bomb;
        }
        set
        {
            if (Instance == null)
                return;
            int tmp = value;
            if (tmp <= 0)
                tmp = 0;
            // The upper bound comes from PlayerInfo.bomb_max(false), the player 1 variant. P2_Bomb
            // passes true.
            if (tmp > PlayerInfo.bomb_max(false))
                tmp = PlayerInfo.bomb_max(false);
            Instance._p1_bomb = tmp;
        }
    }
    /// <summary>
    /// プレイヤーのスタミナゲージ
    /// </summary>
    public static int P1_Stamina
    {
        get
        {
            if (Instance == null)
                return 0;
            return Instance._p1_stamina;
        }
        set
        {
            if (Instance == null)
                return;
            int tmp = value;
            // Stamina only has a lower bound of 0 here; there is no upper clamp.
            if (tmp <= 0)
                tmp = 0;
            Instance._p1_stamina = tmp;
        }
    }
    /// <summary>
    /// プレイヤーのオプションの弾の数
    /// </summary>
    public static int P1_OptionBult
    {
        get
        {
            if (Instance == null)
                return 0;
            return Instance._p1_optionbult;
        }
        set
        {
            if (Instance == null)
                return;
            int tmp = value;
            // Option bullets are clamped only at 0. The display later caps what it shows at 99
            // without changing the stored value.
            if (tmp <= 0)
                tmp = 0;
            Instance._p1_optionbult = tmp;
        }
    }

    /// <summary>
    /// プレイヤーのボムのクールダウン判定フラグ
    /// </summary>
    public bool P1_Bomb_Cool { get; set; }

    /// <summary>
    /// These player 2 fields mirror the player 1 set above, with the same clamping in their
    /// properties.
    /// </summary>
    private int _p2_score = 0;	//必ずPublicのプロパティを使用すること
    private int _p2_bomb = 0;		//必ずPublicのプロパティを使用すること
    private int _p2_stamina = 0; //必ずPublicのプロパティを使用すること
    private int _p2_optionbult = 0;		//必ずPublicのプロパティを使用すること

    /// <summary>
    /// プレイヤーのスコア数
    /// </summary>
    public static int P2_Score
    {
        get
        {
            if (Instance == null)
                return 0;
            return Instance._p2_score;
        }
        set
        {
            if (Instance == null)
                return;
            int tmp = value;
            if (tmp <= 0)
                tmp = 0;
            // The same score cap as player 1 applies.
            if (tmp >= Common.DAT_SCORE_COUNTER_STOP)
                tmp = Common.DAT_SCORE_COUNTER_STOP;
            Instance._p2_score = tmp;
        }
    }

    /// <summary>
    /// プレイヤーのボムゲージ
    /// </summary>
	public static int P2_Bomb
    {
        get
        {
            if (Instance == null)
                return 0;
            return Instance._p2_bomb;
        }
        set
        {
            if (Instance == null)
                return;

            int tmp = value;
            if (tmp <= 0)
                tmp = 0;
            // The cap uses bomb_max(true), the player 2 value, so the two players can have
            // different gauge maximums.
            if (tmp > PlayerInfo.bomb_max(true))
                tmp = PlayerInfo.bomb_max(true);
            Instance._p2_bomb = tmp;
        }
    }

    /// <summary>
    /// プレイヤーのスタミナゲージ
    /// </summary>
    public static int P2_Stamina
    {
        get
        {
            if (Instance == null)
                return 0;
            return Instance._p2_stamina;
        }
        set
        {
            if (Instance == null)
                return;

            int tmp = value;
            if (tmp <= 0)
                tmp = 0;
            Instance._p2_stamina = tmp;
        }
    }
    /// <summary>
    /// プレイヤーのオプションの弾の数
    /// </summary>
    public static int P2_OptionBult
    {
        get
        {
            if (Instance == null)
                return 0;
            return Instance._p2_optionbult;
        }
        set
        {
            if (Instance == null)
                return;

            int tmp = value;
            if (tmp <= 0)
                tmp = 0;
            Instance._p2_optionbult = tmp;
        }
    }

    /// <summary>
    /// プレイヤーのボムのクールダウン判定フラグ
    /// </summary>
    public bool P2_Bomb_Cool { get; set; }

    /// <summary>
    /// スコアポップアップ
    /// </summary>
    public ScorePopupManager scorePopup { get { return _scorePopup; } }


    //数値Sprite
    [HeaderAttribute("数値画像リスト(昇順)")]
    [SerializeField] private Sprite[] numberSprites;

    //Spriteボムゲージ枠1つ
    [HeaderAttribute("ボム数表示枠リスト(昇順)")]
    [SerializeField] private Sprite[] bombGridSprites;

    //Spriteボム
    [HeaderAttribute("ボム表示画像")]
    [SerializeField] private Sprite bombRedSprite;//ボム　ゲージ10％以下の時に使われる赤いやつ
    /// <summary>
    /// Update passes bombRedSprite while the player's *_Bomb_Cool flag is set, and bombBlueSprite
    /// otherwise. Start initialises both players with the red one.
    /// </summary>
    [SerializeField] private Sprite bombBlueSprite;  //ボム　ゲージ10％以上の時に使われる青いやつ


    //スプライト　クレジット数
    [SerializeField] private Image creditNum;

    //プレイヤー表示
    [System.Serializable]
    //プレイヤー用
    public class Player
    {
        //ゼロ埋めをするか
        public bool isZeroPadding = true;
        //プレイヤー2か
        [SerializeField]
        [HeaderAttribute("プレイヤー2か")]
        private bool isPlayer2;

        //設定
        //現在の状態
        [System.Serializable]
        enum ViewType
        {
            /// <summary>
            /// The code here only compares these states with ==, so the explicit numbers matter
            /// only to the serialised Inspector value of type.
            /// </summary>
            PRESS_START = 1,
            PLEASE_WAIT = 2,
            JikiSELECT = 3,
            CONTINUE = 4,
            PLAY = 5,
            RANKING = 6,
            CONTINUE_WAIT = 10,
        };
        /// <summary>
        /// Each player starts waiting for a start press. Init switches to PLAY if PlayerInfo
        /// already holds a character for this side.
        /// </summary>
        [SerializeField]
        ViewType type = ViewType.PRESS_START;

        //スコア
        //表示オブジェクト
        [SerializeField]
        [HeaderAttribute("スコア表示")]
        Image[] scoreSprite;

        //ボム
        //表示オブジェクト1つ
        [SerializeField]
        [HeaderAttribute("ボム表示枠")]
        Image bombGridSprite;

        /// <summary>
        /// Holds one image per fully charged bomb. UpdateBomb shows bomb / bomb_cost of them,
        /// counting from index 0.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("ボム数表示画像リスト(上から順)")]
        Image[] bombNumSprite;

        /// <summary>
        /// Shows progress toward the next bomb stock, not the total gauge.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("ボムチャージ用ゲージ")]
        Slider bombSlider;

        /// <summary>
        /// Active only while the gauge is at or above bomb_max.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("ボムチャージMAX演出用オブジェクト")]
        GameObject bombMaxObj;

        //R.E.S.T.
        //表示オブジェクト
        [SerializeField]
        [HeaderAttribute("残機表示")]
        RestView rest;

        //右オプション弾数　個数表示　20個ならImage1に　２が、Image2に　０が表示される
        [SerializeField]
        [HeaderAttribute("オプション残弾数 2桁目")]
        private Image optionBultNum10;

        /// <summary>
        /// Together with optionBultNum10, this shows the remaining option bullets as two digits,
        /// taken from the shared numberSprites.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("オプション残弾数 1桁目")]
        private Image optionBultNum1;

        //スコアオブジェクト
        [SerializeField]
        [HeaderAttribute("スコア")]
        private GameObject scoreObj;
        //PRESS_STARTオブジェクト
        [SerializeField]
        [HeaderAttribute("PRESS START")]
        private GameObject press_startObj;
        //PLEASE WAITオブジェクト
        [SerializeField]
        [HeaderAttribute("PLEASE WAIT")]
        private GameObject please_waitObj;
        //CONTINUEオブジェクト
        [SerializeField]
        [HeaderAttribute("コンティニュー表示")]
        private GameObject continueObj;
        //選択オブジェクト
        [SerializeField]
        [HeaderAttribute("選択表示")]
        private GameObject selectObj;
        //カウントオブジェクト
        [SerializeField]
        [HeaderAttribute("カウント用のオブジェクト")]
        private GameObject cntObj;

        /// <summary>
        /// Cache for the Image on cntObj. It is filled lazily by cntImage.
        /// </summary>
        private Image _cntImage;

        Image cntImage
        {
            // The first read fetches the Image from cntObj. If cntObj has no Image, the cache
            // stays null and the lookup is retried on the next read, which is why UpdateCnt checks
            // for null.
            get
            {
                if (_cntImage == null)
                {
                    _cntImage = cntObj.GetComponent<UnityEngine.UI.Image>();
                }
                return _cntImage;
            }
            set { _cntImage = value; }

        }


        //自機選択用オブジェクト
        [SerializeField]
        [HeaderAttribute("自機選択")]
        private GameObject jikiSelectObj;

        /// <summary>
        /// Shows the character currently highlighted during selection. selectID sets its sprite
        /// from the RestView sprites.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("自機選択時の画像")]
        private Image jikiSelectImg;

        //残り選択時間
        const float maxCount = 10f;
        /// <summary>
        /// One countdown, in unscaled seconds, is shared by the select, continue and ranking
        /// states. ViewChange refills it to maxCount when entering select, continue or ranking, but
        /// not continue wait.
        /// </summary>
        float countDown = maxCount;

        //ランキング表示処理
        [SerializeField]
        [HeaderAttribute("ランキング登録")]
        private RankingInput rankingInput;

        //現在のプレイヤー
        PlayerInfo.selectIDs selectid = PlayerInfo.selectIDs.NONE;

        /// <summary>
        /// True only in PLAY. The outer isPlay and isCreatePlayer rely on this.
        /// </summary>
        public bool isPlay
        {
            get { return type == ViewType.PLAY; }
        }


        //ゲームオーバー処理呼び出し
        public UnityAction GameOverAct;

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Init(int score, int bomb, int stamina, Sprite[] numberSprites, Sprite[] bombGridSprites, Sprite bombSprite)
        {

            // Draws the starting values before the state is decided, so the widgets are populated
            // even if the player stays on the start screen.
            UpdateScore(score, numberSprites);		//スコア
            UpdateBomb(bomb, bombGridSprites, bombSprite);	//ボム
            // RestView is initialised with this side's chosen character, which may be NONE.
            rest.Init((isPlayer2 ? PlayerInfo.playChara_p2 : PlayerInfo.playChara_p1));	//R.E.S.T.
            UpdateStamina(stamina); //Stamina

            // A character already stored in PlayerInfo means this player joins directly in PLAY.
            // Otherwise the current state is kept.
            if ((isPlayer2 ? PlayerInfo.playChara_p2 : PlayerInfo.playChara_p1) != PlayerInfo.selectIDs.NONE)
                type = ViewType.PLAY;

            //初期化
            ViewChange(numberSprites, true);

            // The flags are cleared after ViewChange so that a game over or continue decision left
            // from a previous round is not acted on by the next Update.
            isGameOver = false;
            isContinueScreenOk = false;
            isContinueScreenNg = false;
        }

        /// <summary>
        /// 状態リセット
        /// </summary>
        public void Clear()
        {
            // Returns to the start screen and drops the local selection, the forced-ranking
            // request and any pending continue answer.
            type = ViewType.PRESS_START;
            selectid = PlayerInfo.selectIDs.NONE;
            enForceRanking = false;
            isContinueScreenOk = false;
            isContinueScreenNg = false;
            // Passing isSystem false shows PRESS START without the system side effects: no player
            // object is destroyed, PlayerInfo's character is kept and GameOverAct is not called. A
            // null numberSprites is fine because PRESS_START draws no digits.
            ViewChange(null, false);
            // The ranking entry is cleared explicitly, because the isSystem false call above skips
            // ViewChange's own ranking cleanup.
            rankingInput.Clear();
        }

        /// <summary>
        /// スコア
        /// </summary>
        public void UpdateScore(int score, Sprite[] numberSprites)
        {
            //ゼロ埋め
            if (score == 0)
            {
                // A zero score with padding shows 0 in every slot. Without padding, only slot 0,
                // the ones digit, shows 0 and the rest are hidden.
                for (int i = 0; i < scoreSprite.Length; ++i)
                {
                    //一番下以外はActive変更
                    if (isZeroPadding)
                    {
                        scoreSprite[i].enabled = true;
                        scoreSprite[i].sprite = numberSprites[0];
                    }
                    else
                    {
                        if (i > 0)
                        {
                            scoreSprite[i].enabled = false;
                        }
                        else
                        {
                            scoreSprite[i].enabled = true;
                            scoreSprite[i].sprite = numberSprites[0];
                        }
                    }
                }
                return;
            }

            // The digits are reversed so index i is the 10^i place. For example, 305 becomes
            // "503", giving scoreSprite[0]=5, [1]=0 and [2]=3, and higher slots are padded or
            // hidden.
            string strReverse = new string(score.ToString().Reverse().ToArray());

            for (int i = 0; i < scoreSprite.Length; ++i)
            {
                // If the score has more digits than there are slots, the highest digits are not
                // shown.
                if (strReverse.Length > i)
                {
                    // Both branches show numberSprites indexed by the digit value, so
                    // numberSprites must hold at least ten entries ordered from 0 to 9.
                    int digit = int.Parse(strReverse[i].ToString());
                    if (digit > 0)
                    {
                        scoreSprite[i].enabled = true;
                        scoreSprite[i].sprite = numberSprites[digit];
                    }
                    else
                    {
                        scoreSprite[i].enabled = true;
                        scoreSprite[i].sprite = numberSprites[0];
                    }

                }
                else
                {
                    // These slots lie above the score's highest digit. They show leading zeros
                    // when padding is on and are hidden when it is off.
                    if (isZeroPadding)
                    {
                        scoreSprite[i].enabled = true;
                        scoreSprite[i].sprite = numberSprites[0];
                    }
                    else
                    {
                        if (i > 0)
                        {
                            scoreSprite[i].enabled = false;
                        }
                        else
                        {
                            scoreSprite[i].enabled = true;
                            scoreSprite[i].sprite = numberSprites[0];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ボム
        /// </summary>
        public void UpdateBomb(int bomb, Sprite[] bombGridSprites, Sprite bombSprite)
        {
            //ボム　枠表示
            {
                // cost is the gauge amount per stocked bomb. A cost of 0 takes the else branch,
                // which empties the display and avoids dividing by zero below.
                int cost = PlayerInfo.bomb_cost(isPlayer2);
                if (cost != 0)
                {
                    // At or past the maximum, the slider is forced full and the MAX object is
                    // shown, whatever the remainder would be.
                    if (bomb >= PlayerInfo.bomb_max(isPlayer2))
                    {
                        bombSlider.value = bombSlider.maxValue;
                        bombMaxObj.SetActive(true);
                    }
                    else
                    {
                        // The slider shows the remainder toward the next stock. For example, with
                        // cost 100 and bomb 250, it sits at 50/100 of maxValue.
                        bombSlider.value = ((float)(bomb % cost) / cost) * bombSlider.maxValue;
                        bombMaxObj.SetActive(false);
                    }

                    for (int i = 0; i < bombNumSprite.Length; ++i)
                    {
                        // The stock images light from index 0 up. With cost 100 and bomb 250,
                        // 250/100 = 2 lights indices 0 and 1 and hides the rest.
                        if ((bomb / PlayerInfo.bomb_cost(isPlayer2)) > i)
                        {
                            bombNumSprite[i].enabled = true;
                            bombNumSprite[i].sprite = bombSprite;
                        }
                        else
                        {
                            bombNumSprite[i].enabled = false;
                        }
                    }
                }
                else
                {
                    // With no cost defined, the gauge, the MAX effect and every stock image are
                    // cleared.
                    bombSlider.value = 0;
                    bombMaxObj.SetActive(false);
                    for (int i = 0; i < bombNumSprite.Length; ++i)
                    {
                        bombNumSprite[i].enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Stamina
        /// </summary>
        /// <param name="stamina"></param>
        public void UpdateStamina(int stamina)
        {
            //R.E.S.T. 枠描写
            {
                // The stamina value goes straight to RestView.SetRest, which owns how it is drawn.
                rest.SetRest(stamina);
            }
        }

        /// <summary>
        /// オプション残弾数描写
        /// </summary>
        /// <param name="bult"></param>
        public void UpdateOptionBult(int bult, Sprite[] numberSprites)
        {
            //表示非表示決定
            optionBultNum1.enabled = (bult > 0);
            // The tens image follows the ones image, so a count of 0 or less hides both.
            optionBultNum10.enabled = optionBultNum1.enabled;
            // The count is capped at 99 so the tens index stays within 0 to 9. For example, 20
            // gives tens 2 and ones 0, and 7 gives tens 0 and ones 7, so a leading zero is shown.
            if (bult > 99)
                bult = 99;

            //数字表示
            if (optionBultNum1.enabled)
            {
                optionBultNum1.sprite = numberSprites[bult % 10];
                optionBultNum10.sprite = numberSprites[bult / 10];
            }
        }

        /// <summary>
        /// Advances this player's state machine by one frame. It returns true only on the frame the
        /// state becomes PLAY. isUpdate false freezes countdowns and input in CONTINUE, JikiSELECT
        /// and RANKING. Credit checks, PRESS_START input, PLAY and CONTINUE_WAIT still run.
        /// </summary>
        public bool Update(Sprite[] numberSprites, bool isUpdate = true)
        {
            // The state before this frame, compared at the end to decide whether ViewChange must
            // run.
            ViewType lastType = type;

            switch (type)
            {
                case ViewType.PRESS_START: //押してください
                    // With no credits, the player shows the credit-wait screen. Otherwise the OK
                    // button on this side's pad (2 for player 2, 1 for player 1) opens character
                    // select.
                    if (PlayerInfo.credit == 0)    //クレジット数が0ならクレジット待機
                        type = ViewType.PLEASE_WAIT;
                    else
                    {
                        //決定なら
                        if (InputApp.isSelect(InputEx.Btn.OK, isPlayer2 ? 2 : 1))
                            type = ViewType.JikiSELECT;
                    }
                    break;
                case ViewType.PLEASE_WAIT: //クレジットを入れてくだされ
                    // Inserting a credit returns the player to the start prompt, not straight to
                    // selection.
                    if (PlayerInfo.credit > 0) //クレジット数が0以上ならプレススタート
                        type = ViewType.PRESS_START;
                    break;
                case ViewType.CONTINUE:	//コンティニュー
                    // Running out of credits during the continue countdown skips straight to
                    // ranking entry.
                    if (PlayerInfo.credit == 0) //クレジット数が0になったらランキング登録
                        type = ViewType.RANKING;
                    else
                    {
                        if (isUpdate)
                        {
                            UpdateCnt(numberSprites);
                            // Either input check accepts the continue and moves to CONTINUE_WAIT,
                            // where the actual revive happens.
                            if (InputApp.isOK(isPlayer2 ? 2 : 1) || (InputApp.isSelect(InputEx.Btn.OK, isPlayer2 ? 2 : 1)))
                            {
                                type = ViewType.CONTINUE_WAIT;
                            }

                            // The timeout is tested after the input, so if both happen in the same
                            // frame the timeout wins and the player goes to RANKING. OnPlayerDead
                            // gets 1 for player 2 and 0 for player 1.
                            if (countDown < 0.0f && countDown < maxCount)
                            {
                                //時間切れならゲームオーバーへ
                                type = ViewType.RANKING;
                                //敵の全滅判定を出す(他機が存命中ならフラグ保存)
                                EnemyParameter.OnPlayerDead((isPlayer2 ? 1 : 0));
                            }
                        }
                    }
                    break;
                case ViewType.JikiSELECT:
                    // As in CONTINUE, losing all credits during selection sends the player to
                    // ranking entry.
                    if (PlayerInfo.credit == 0) //クレジット数が0になったらランキング登録
                        type = ViewType.RANKING;
                    else
                    {
                        if (isUpdate)
                        {
                            // LEFT steps backward and RIGHT steps forward through the characters.
                            // selectID skips the other player's pick.
                            if (InputApp.isSelect(InputEx.Btn.LEFT, isPlayer2 ? 2 : 1))
                            {
                                selectID(false);
                            }
                            else if (InputApp.isSelect(InputEx.Btn.RIGHT, isPlayer2 ? 2 : 1))
                            {
                                selectID(true);
                            }
                            UpdateCnt(numberSprites);
                            // Pressing OK or letting the countdown expire both confirm the
                            // currently highlighted selectid.
                            if (InputApp.isOK(isPlayer2 ? 2 : 1) || countDown < 0.0f)
                            {
                                if (isPlayer2)
                                {
                                    // Writing the pick into PlayerInfo makes it the character the
                                    // other side's selectID skips.
                                    PlayerInfo.playChara_p2 = selectid;
                                }
                                else
                                {
                                    PlayerInfo.playChara_p1 = selectid;
                                }
                                //プレイヤー生成
                                (Rensaren.Singleton<ScreenManager>.Instance.GetCurrentScreen() as StageManager).PlayerCreate(isPlayer2, true);
                                // Time scale is restored because OpenGameOverUI can freeze time
                                // when one player dies while the other is selecting.
                                type = ViewType.PLAY;

                                //TimeScaleが0になっていた場合は、戻してあげる
                                if (Time.timeScale == 0.0f)
                                    Time.timeScale = 1.0f;
                            }
                        }
                    }
                    break;
                case ViewType.RANKING:	//ランキング登録
                    if (isUpdate)
                    {
                        //カウントダウン処理
                        countDown -= Mathf.Clamp01(Time.unscaledDeltaTime);
                        // When time runs out, the entry is committed as it stands and the player
                        // returns to the start prompt.
                        if (countDown < 0.0f)
                        {
                            //リザルトを強制表示
                            rankingInput.Commit(isPlayer2);
                            type = ViewType.PRESS_START;
                        }

                        // _Update returning true means the entry finished, which also returns the
                        // player to PRESS START.
                        if (rankingInput._Update(countDown, isPlayer2))
                        {
                            //プレススタートへ
                            type = ViewType.PRESS_START;
                        }

                        //登録中は時間が減らないようにしてあげる
                        //入力中カウントストップ！
                        if (rankingInput.isInput)
                        {
                            // While rankingInput.isInput is true, the countdown is refilled every
                            // frame, so it only expires after maxCount seconds without that flag.
                            countDown = maxCount;
                        }
                    }
                    break;

                case ViewType.PLAY:		//プレイ中
                    // isGameOver is set by OpenGameOverUI and consumed here to open the continue
                    // countdown.
                    if (isGameOver)
                    {
                        isGameOver = false;
                        type = ViewType.CONTINUE;
                    }
                    break;
                // This state consumes the answer from the game over UI. OK revives the player and
                // NG sends them to ranking. If neither flag is set, the revive happens at once,
                // the same as OK.
                case ViewType.CONTINUE_WAIT: //コンティニュー待機中
                    {
                        //create処理を入れる
                        if (isContinueScreenOk)
                        {
                            if (isPlayer2)
                            {
                                // A destroyed player object is recreated through StageManager. An
                                // existing one is revived in place with OnContinue.
                                if (ObjectPlayer<Player2>.instance == null)
                                {
                                    (Rensaren.Singleton<ScreenManager>.Instance.GetCurrentScreen() as StageManager).PlayerCreate(isPlayer2, true);
                                }
                                else
                                {
                                    ObjectPlayer<Player2>.instance.OnContinue();
                                }
                            }
                            else
                            {
                                if (ObjectPlayer<Player1>.instance == null)
                                {
                                    (Rensaren.Singleton<ScreenManager>.Instance.GetCurrentScreen() as StageManager).PlayerCreate(isPlayer2, true);
                                }
                                else
                                {
                                    ObjectPlayer<Player1>.instance.OnContinue();
                                }
                            }

                            //次の状態に移行
                            type = ViewType.PLAY;
                            //TimeScaleが0になっていた場合は、戻してあげる
                            if (Time.timeScale == 0.0f)
                                Time.timeScale = 1.0f;
                            //フラグを折る
                            isContinueScreenOk = false;
                        }
                        else if (isContinueScreenNg)
                        {
                            //時間切れならゲームオーバーへ
                            type = ViewType.RANKING;
                            //敵の全滅判定を出す(他機が存命中ならフラグ保存)
                            EnemyParameter.OnPlayerDead((isPlayer2 ? 1 : 0));
                            //フラグを折る
                            isContinueScreenNg = false;
                        }
                        else
                        {
                            //create処理を入れる
                            {
                                if (isPlayer2)
                                {
                                    if (ObjectPlayer<Player2>.instance == null)
                                    {
                                        (Rensaren.Singleton<ScreenManager>.Instance.GetCurrentScreen() as StageManager).PlayerCreate(isPlayer2, true);
                                    }
                                    else
                                    {
                                        ObjectPlayer<Player2>.instance.OnContinue();
                                    }
                                }
                                else
                                {
                                    if (ObjectPlayer<Player1>.instance == null)
                                    {
                                        (Rensaren.Singleton<ScreenManager>.Instance.GetCurrentScreen() as StageManager).PlayerCreate(isPlayer2, true);
                                    }
                                    else
                                    {
                                        ObjectPlayer<Player1>.instance.OnContinue();
                                    }
                                }
                            }

                            //次の状態に移行
                            type = ViewType.PLAY;
                            //TimeScaleが0になっていた場合は、戻してあげる
                            if (Time.timeScale == 0.0f)
                                Time.timeScale = 1.0f;
                        }
                    }
                    break;
            }

            // A forced ranking request overrides whatever state the switch chose this frame.
            // EnForceRanking sets it.
            if (enForceRanking)
            {
                type = ViewType.RANKING;
                enForceRanking = false;
            }

            // ViewChange can change type again (a RANKING entry with no qualifying score drops to
            // PRESS_START), so the PLAY check below sees the final state.
            if (lastType != type)
            {
                ViewChange(numberSprites, true);
                if (type == ViewType.PLAY)
                    return true;
            }

            // A game over notice that was not consumed by PLAY this frame is discarded, so it
            // cannot fire later in another state.
            if (isGameOver) { isGameOver = false; }
            return false;
        }

        /// <summary>
        /// Each frame, the countdown is reduced by the unscaled delta clamped to at most one
        /// second, so it keeps running while Time.timeScale is 0 and a long hitch costs at most 1s.
        /// </summary>
        void UpdateCnt(Sprite[] numberSprites)
        {
            //カウントダウン処理
            countDown -= Mathf.Clamp01(Time.unscaledDeltaTime);
            // Only values in [0, maxCount) are drawn. For example, 7.4 shows numberSprites[7],
            // while exactly 10 draws nothing, which keeps the index within 0 to 9.
            if (countDown >= 0.0f && countDown < maxCount)
            {
                if (cntImage != null)
                    cntImage.sprite = numberSprites[(int)(countDown)];
            }
        }

        /// <summary>
        /// 表示切り替え処理
        /// </summary>
        void ViewChange(Sprite[] numberSprites, bool isSystem = true)
        {
            //コンティニュー状態は変更しませんのでね。
            scoreObj.SetActive(true);
            // Every state panel is hidden first, and the switch below turns on only the ones for
            // the new state.
            please_waitObj.SetActive(false);
            press_startObj.SetActive(false);
            jikiSelectObj.SetActive(false);
            continueObj.SetActive(false);
            selectObj.SetActive(false);
            cntObj.SetActive(false);

            // System transitions run the side effects. Entering RANKING refills the countdown and
            // checks whether this side's PlayerInfo score qualifies for the current difficulty. A
            // score that does not qualify falls through to PRESS_START in this same call.
            if (isSystem)
            {
                if (type == ViewType.RANKING)
                {
                    countDown = maxCount;
                    if (RankingManager.CheckRankingInsert((isPlayer2 ? PlayerInfo.p2_score : PlayerInfo.p1_score), PlayerInfo.difficulty))
                    {
                        rankingInput.Init();
                    }
                    else
                    {
                        type = ViewType.PRESS_START;
                    }
                }
                else
                {
                    // Leaving for any other state drops an unfinished ranking entry but keeps one
                    // that was committed.
                    if (!rankingInput.isCommit)
                        rankingInput.Clear();
                }
            }

            switch (type)
            {
                case ViewType.PRESS_START:	//プレススタート
                    {
                        if (isSystem)
                        {
                            // Returning to the start prompt forgets this side's character in both
                            // places and destroys its player object.
                            if (isPlayer2)
                            {
                                selectid = PlayerInfo.selectIDs.NONE;
                                PlayerInfo.playChara_p2 = PlayerInfo.selectIDs.NONE;

                                if (ObjectPlayer<Player2>.instance != null)
                                {
                                    GameObject.Destroy(ObjectPlayer<Player2>.instance.gameObject);
                                }

                            }
                            else
                            {
                                selectid = PlayerInfo.selectIDs.NONE;
                                PlayerInfo.playChara_p1 = PlayerInfo.selectIDs.NONE;

                                if (ObjectPlayer<Player1>.instance != null)
                                {
                                    GameObject.Destroy(ObjectPlayer<Player1>.instance.gameObject);
                                }
                            }


                            // GameOverAct is CheckGameover, set in Start. It opens the shared game
                            // over display only when both players are waiting or ranking.
                            if (GameOverAct != null)
                                GameOverAct();

                        }

                        scoreObj.SetActive(false);
                        press_startObj.SetActive(true);
                    }
                    break;
                // Entering credit wait calls EnemyParameter.OnEndContinue before showing PLEASE
                // WAIT.
                case ViewType.PLEASE_WAIT:	//クレジットを入れてくだされ
                    {
                        //超必殺技が発動中だと永遠に待機になるので終了する
                        EnemyParameter.OnEndContinue();

                        scoreObj.SetActive(false);
                        please_waitObj.SetActive(true);
                    }
                    break;

                case ViewType.PLAY: //プレイ中
                    {
                        // Entering PLAY clears any stale game over notice.
                        isGameOver = false;
                    }
                    break;
                case ViewType.JikiSELECT://自機選択
                    {
                        // pid is the other player's character. If it is comanche, starting from
                        // hokum and stepping forward wraps to apache. Otherwise, stepping forward
                        // from apache lands on the next ID, and the pick held by pid is skipped.
                        rankingInput.Clear();

                        //初期化
                        PlayerInfo.selectIDs pid = (isPlayer2 ? PlayerInfo.playChara_p1 : PlayerInfo.playChara_p2);
                        selectid = (pid == PlayerInfo.selectIDs.comanche ? PlayerInfo.selectIDs.hokum : PlayerInfo.selectIDs.apache);
                        selectID(true);

                        // The select countdown starts full. When sprites are given, the first
                        // digit is drawn at once; Clear passes null and skips this.
                        countDown = maxCount;
                        cntObj.SetActive(true);
                        scoreObj.SetActive(false);
                        jikiSelectObj.SetActive(true);
                        selectObj.SetActive(true);

                        if (numberSprites != null)
                            UpdateCnt(numberSprites);
                    }
                    break;
                case ViewType.CONTINUE:	//コンティニュー
                    {
                        // The continue countdown starts full each time the player enters CONTINUE
                        // from PLAY.
                        countDown = maxCount;
                        cntObj.SetActive(true);
                        continueObj.SetActive(true);

                        if (numberSprites != null)
                            UpdateCnt(numberSprites);
                        break;
                    }
                case ViewType.CONTINUE_WAIT: //コンティニュー待機中
                    {
                        // CONTINUE_WAIT does not refill the countdown, so it carries on from the
                        // time left in CONTINUE.
                        cntObj.SetActive(true);
                        continueObj.SetActive(true);

                        if (numberSprites != null)
                            UpdateCnt(numberSprites);
                        break;
                    }
            }
        }

        void selectID(bool isAdd)
        {
            // The other player's character can never be selected by this player.
            PlayerInfo.selectIDs chengePlayer = (isPlayer2 ? PlayerInfo.playChara_p1 : PlayerInfo.playChara_p2);

            // The loop steps at least once and wraps from below apache to hokum and from above
            // hokum to apache. It repeats while the result equals the other player's pick. If the
            // other player has NONE, it steps exactly once.
            do
            {
                if (isAdd)
                {
                    selectid = selectid + 1;
                }
                else
                {
                    selectid = selectid - 1;
                }

                if (selectid < PlayerInfo.selectIDs.apache)
                {
                    selectid = PlayerInfo.selectIDs.hokum;
                }

                if (selectid > PlayerInfo.selectIDs.hokum)
                {
                    selectid = PlayerInfo.selectIDs.apache;
                }
            } while (chengePlayer == selectid);

            // The preview sprite comes from the RestView sprites. An ID outside these three cases
            // leaves the image unchanged.
            switch (selectid)
            {
                case PlayerInfo.selectIDs.apache:
                    jikiSelectImg.sprite = rest.spriteApache;
                    break;
                case PlayerInfo.selectIDs.hokum:
                    jikiSelectImg.sprite = rest.spriteHokum;
                    break;
                case PlayerInfo.selectIDs.comanche:
                    jikiSelectImg.sprite = rest.spriteComanche;
                    break;
            }
        }

        //ゲームオーバー処理
        public bool isGameOver { get; set; }

        /// <summary>
        /// True on the start prompt or credit wait. CheckGameover and isAllWaiting combine this for
        /// both players.
        /// </summary>
        public bool isWaiting { get { return type == ViewType.PLEASE_WAIT || type == ViewType.PRESS_START; } }
        public bool isSelect { get { return type == ViewType.JikiSELECT; } }

        public bool isRanking { get { return (this.type == ViewType.RANKING); } }

        /// <summary>
        /// A one-shot request, applied and cleared at the end of the next Update.
        /// </summary>
        public bool enForceRanking = false;

        //プレイヤーのゲームオーバー　どのタイプならゲームオーバー時は処理を止めるかの設定用関数
        public bool isStopping { get { return !(type == ViewType.PLAY); } }
        /// <summary>
        /// These are the states that run the countdown. The outer Update uses them to decide
        /// whether to pause timers, and GameOverContinueOK/NG use them to pick which players
        /// receive the answer.
        /// </summary>
        public bool isTimerViewType { get { return (type == ViewType.CONTINUE || type == ViewType.JikiSELECT || type == ViewType.RANKING || type == ViewType.CONTINUE_WAIT); } }

        //コンティニュー状態
        bool isContinueScreenOk = false;
        /// <summary>
        /// These are set by the game over UI through GameOverContinueOK/NG, consumed once in
        /// CONTINUE_WAIT, and cleared by Init and Clear.
        /// </summary>
        bool isContinueScreenNg = false;
        public void ContinueScreenOk() { isContinueScreenOk = true; }
        public void ContinueScreenNg() { isContinueScreenNg = true; }
    }

    //P1
    [SerializeField] private Player p1 = new Player();

    //P2
    [SerializeField] private Player p2 = new Player();

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void Awake()
    {
        // No setup beyond the singleton base.
        base.Awake();
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void Start()
    {
        //各描写オブジェクト初期化
        base.Start();
        // Before anyone joins, both sides show score 0, an empty bomb gauge and a stamina of 6.
        p1.Init(0, 0, 6, numberSprites, bombGridSprites, bombRedSprite);   //P1
        p2.Init(0, 0, 6, numberSprites, bombGridSprites, bombRedSprite);   //P2

        //中央処理の登録
        p1.GameOverAct = CheckGameover;
        // Both sides share CheckGameover, so the shared game over display opens only after the
        // second player has also gone back to waiting or ranking.
        p2.GameOverAct = CheckGameover;

        //ステージ番号
        stageLNumber = 1;
        // Stage numbers start at 1 and are drawn every frame by Update.
        stageRNumber = 1;

        //ゲームオーバー処理
        _gameOver.clickActOK = GameOverContinueOK;
        // The game over UI buttons are routed to the handlers that pass continue or decline to the
        // players in countdown states.
        _gameOver.clickActNG = GameOverContinueNG;
    }

    /// <summary>
    /// 処理リセット
    /// </summary>
    public void Initialize()
    {
        //プレイヤー
        p1.Clear();
        // The view states are reset first, then the stored values are zeroed through the
        // properties so their clamping applies.
        p2.Clear();

        //ステージ番号
        stageLNumber = 1;
        stageRNumber = 1;

        //値初期化
        P1_Bomb = 0;
        P1_OptionBult = 0;
        P1_Score = 0;
        P1_Stamina = 0;
        P2_Bomb = 0;
        P2_OptionBult = 0;
        P2_Score = 0;
        P2_Stamina = 0;

        //初期作成フラグ落とし
        isInitP1 = false;
        // Clearing these flags lets isCreatePlayer allow both sides to be created again.
        isInitP2 = false;

        //ゲームオーバーの表示を落とす
        _gameOver.gameObject.SetActive(false);
    }

    /// <summary>
    /// プレイヤー側の表示準備
    /// </summary>
    /// <param name="isPlayer2"></param>
    public void Init(bool isPlayer2 = false)
    {
        // The view receives PlayerInfo's raw values, while the static properties store clamped
        // copies. Option bullets always restart at 0.
        if (isPlayer2)
        {
            //P2
            p2.Init(PlayerInfo.p2_score, PlayerInfo.p2_bomb, PlayerInfo.p2_stamina, numberSprites, bombGridSprites, bombRedSprite);
            P2_Score = PlayerInfo.p2_score;
            P2_Bomb = PlayerInfo.p2_bomb;
            P2_Stamina = PlayerInfo.p2_stamina;
            P2_OptionBult = 0;

            //オブジェクト作成フラグを立てる
            isInitP2 = true;
        }

        // Only one side is initialised per call, chosen by isPlayer2.
        if (!isPlayer2)
        {
            //P1
            p1.Init(PlayerInfo.p1_score, PlayerInfo.p1_bomb, PlayerInfo.p1_stamina, numberSprites, bombGridSprites, bombRedSprite);
            P1_Score = PlayerInfo.p1_score;
            P1_Bomb = PlayerInfo.p1_bomb;
            P1_Stamina = PlayerInfo.p1_stamina;
            P1_OptionBult = 0;

            //オブジェクト作成フラグを立てる
            isInitP1 = true;
        }
    }

    //更新処理
    void Update()
    {
        //フレームのZを決定する
        //--------------------------
        //シュート開放中の敵を検出
        bool isPlayerShot = (Rensaren.Singleton<PlayField>.Instance != null ? Rensaren.Singleton<PlayField>.Instance.isShotSeared : false);

        //オプションメニュー画面の件を検出
        bool isOptionMenu = (OptionMenu.Instance != null ? OptionMenu.Instance.gameObject.activeSelf : false);

        //シーンチェンジ中もタイマーは停止させてあげる
        bool isScreenChange = ( Rensaren.Singleton<ScreenManager>.Instance != null ? Rensaren.Singleton<ScreenManager>.Instance.isSceneChange : false);

        //クリア時もしばらくタイマーを停止させてあげる
        bool isClear = false;
        // isClear is true only while the current screen is a StageManager in its Clear seek state.
        if (Rensaren.Singleton<ScreenManager>.Instance != null && Rensaren.Singleton<ScreenManager>.Instance.GetCurrentScreen() != null)
        {
            if (Rensaren.Singleton<ScreenManager>.Instance.GetCurrentScreen() is StageManager)
            {
                isClear = (Rensaren.Singleton<ScreenManager>.Instance.GetCurrentScreen() as StageManager).GetSeek == StageManager.StageSeek.Clear;
            }
        }

        //ゲーム継続中はZが下がらない(タイマーの停止はp1.isTimerViewType依存)
        bool isP1_Z = false;
        // While player 1 is in a countdown state and any pause condition holds, isP1_Z is true
        // only if the game over UI is active and the option menu is closed. For example, player 1
        // selecting during a scene change with no game over UI gets false, and the countdown
        // pauses.
        if (p1.isTimerViewType && (isPlayerShot || isScreenChange || isClear))
        {
            //UI画面がないなら...メニューが開いているときは?
            if (_gameOver.gameObject.activeSelf && !isOptionMenu)
                isP1_Z = true;
        }
        else
        {
            //停止条件がなければ優先的にZを上げる
            //メニューが開いている場合、他のタイマーが稼働していたら下げてあげる
            if (!isOptionMenu)
                isP1_Z = true;
        }

        //ゲーム継続中はZが下がらない(タイマーの停止はp1.isTimerViewType依存)
        bool isP2_Z = false;
        // Player 2 gets the same decision, based on p2's state.
        if (p2.isTimerViewType && (isPlayerShot || isScreenChange || isClear))
        {
            //UI画面がないなら...
            if (_gameOver.gameObject.activeSelf && !isOptionMenu)
                isP2_Z = true;
        }
        else
        {
            //ゲーム継続中はZが下がらない(タイマーの停止はp1.isTimerViewType依存)
            if (!isOptionMenu)
                isP2_Z = true;
        }

        //体力ロール時はZを下げて
        if(p1.isTimerViewType && p2.isTimerViewType)
        {
            //体力ロール中ならZを引っ張らない
            if (Time.timeScale == 0.0f)
            {
                // When both players are in countdown states while time is frozen, both are forced
                // true, even with the option menu open.
                isP1_Z = true;
                isP2_Z = true;
            }
        }

        // The flag becomes each player's isUpdate, which gates countdowns and input in the timed
        // states.
        p1.Update(numberSprites, isP1_Z);
        p2.Update(numberSprites, isP2_Z);

        //ステージ番号
        stageNumberLeft.sprite = numberSprites[(stageLNumber > 9 ? 0 : stageLNumber)];
        // The stage number is a single digit, and values above 9 show the 0 sprite.
        stageNumberRight.sprite = numberSprites[(stageRNumber > 9 ? 0 : stageRNumber)];

        {
            //プレイヤーがいる場合
            if (ObjectPlayer<Player1>.instance != null)
            {
                // Drawing reads the backing fields directly. When no player object exists, zeros
                // are drawn, but the stored values are kept.
                p1.UpdateScore(_p1_score, numberSprites);				//スコア
                // The red bomb sprite is shown while the cooldown flag is set and the blue one
                // otherwise.
                p1.UpdateBomb(_p1_bomb, bombGridSprites, (P1_Bomb_Cool ? bombRedSprite : bombBlueSprite));	//ボム
                p1.UpdateStamina(_p1_stamina);		//Stamina
                p1.UpdateOptionBult(_p1_optionbult, numberSprites);		//オプション残弾数
            }
            //プレイヤーがいない場合残機表示を０にする
            else
            {
                p1.UpdateScore(0, numberSprites);				//スコア
                p1.UpdateBomb(0, bombGridSprites, (P1_Bomb_Cool ? bombRedSprite : bombBlueSprite));		//ボム
                p1.UpdateStamina(0);		//Stamina
                p1.UpdateOptionBult(0, numberSprites);		//オプション残弾数
            }
        }

        {
            //プレイヤーがいる場合
            if (ObjectPlayer<Player2>.instance != null)
            {
                // Player 2 is drawn the same way, from its own fields and cooldown flag.
                p2.UpdateScore(_p2_score, numberSprites);				//スコア
                p2.UpdateBomb(_p2_bomb, bombGridSprites, (P2_Bomb_Cool ? bombRedSprite : bombBlueSprite));	//ボム
                p2.UpdateStamina(_p2_stamina);		//Stamina
                p2.UpdateOptionBult(_p2_optionbult, numberSprites);		//オプション残弾数
            }
            //プレイヤーがいない場合残機表示を０にする
            else
            {
                p2.UpdateScore(0, numberSprites);				//スコア
                p2.UpdateBomb(0, bombGridSprites, (P2_Bomb_Cool ? bombRedSprite : bombBlueSprite));		//ボム
                p2.UpdateStamina(0);		//Stamina
                p2.UpdateOptionBult(0, numberSprites);		//オプション残弾数
            }
        }
    }

    //オブジェクト終了時の呼び出し関数
    protected override void OnDestroy()
    {
        // Teardown is left entirely to the singleton base.
        base.OnDestroy();
    }

    /// <summary>
    /// ゲームオーバー表示
    /// </summary>
    /// <param name="isPlayer2"></param>
    public void OpenGameOverUI(bool isPlayer2)
    {
        // When both player objects exist, only the dying player is flagged. Time freezes only if
        // the partner is not in PLAY. The method returns before opening the shared game over UI.
        if (ObjectPlayer<Player1>.instance != null && ObjectPlayer<Player2>.instance != null)
        {
            if (isPlayer2)
            {
                //P2ゲームオーバー通知
                p2.isGameOver = true;

                //P1継続中(プレイ中ならTime.Scaleを上げるか)
                if (p1.isStopping)
                {
                    //TimeStop
                    Time.timeScale = 0.0f;
                }
            }
            else
            {
                //P1ゲームオーバー通知
                p1.isGameOver = true;

                //P2継続中
                if (p2.isStopping)
                {
                    //TimeStop
                    Time.timeScale = 0.0f;
                }
            }
            return;
        }
        else if (ObjectPlayer<Player1>.instance != null && !isPlayer2 && p2.isSelect)
        {
            // When the partner is in character select, the dying player is flagged and time
            // freezes without opening the UI. Confirming the selection or finishing CONTINUE_WAIT
            // restores the time scale.
            p1.isGameOver = true;
            Time.timeScale = 0.0f;
            return;
        }
        else if (ObjectPlayer<Player2>.instance != null && isPlayer2 && p1.isSelect)
        {
            p2.isGameOver = true;
            Time.timeScale = 0.0f;
            return;
        }
        else
        {
            //どちらか一方のみの場合
            if (ObjectPlayer<Player1>.instance != null && !isPlayer2)
            {
                //P1ゲームオーバー通知
                p1.isGameOver = true;
            }
            else if (ObjectPlayer<Player2>.instance != null && isPlayer2)
            {
                //P2ゲームオーバー通知
                p2.isGameOver = true;
            }
        }

        //メイン処理停止とゲームオーバーロゴ表示
        _gameOver.OpenUI(PlayerInfo.credit);
    }

    /// <summary>
    /// 両プレイヤーが待機中またはランキング登録中ならゲームオーバー表示
    /// </summary>
    void CheckGameover()
    {
        // Runs from a player's PRESS_START transition. When both sides are waiting or ranking, it
        // opens the game over UI, passing -1 instead of the credit count.
        if (p1.isWaiting || p1.isRanking)
        {
            if (p2.isWaiting || p2.isRanking)
            {
                //ゲームオーバー表示開始
                _gameOver.OpenUI(-1);
            }
        }
    }

    /// <summary>
    /// 存在しているプレイヤーを強制ランキング登録動作にする(ステージ一周時専用)
    /// </summary>
    public void EnForceRanking()
    {
        // Forcing applies only when at most one player object exists. If both exist, nothing is
        // flagged.
        if (ObjectPlayer<Player1>.instance == null || ObjectPlayer<Player2>.instance == null)
        {
            if (ObjectPlayer<Player1>.instance != null)
            {
                // The else-if ensures that only the single existing player is flagged.
                p1.enForceRanking = true;
            }
            else if (ObjectPlayer<Player2>.instance != null)
            {
                p2.enForceRanking = true;
            }
        }
    }

    /// <summary>
    /// プレイ中かどうかを返す
    /// </summary>
    /// <param name="isPlayer2"></param>
    /// <returns></returns>
    public bool isPlay(bool isPlayer2)
    {
        //ゲームプレイ中のフラグ
        if (isPlayer2)
            return p2.isPlay;
        else
            return p1.isPlay;
    }

    /// <summary>
    /// 2人とも待機中かどうかを返す
    /// </summary>
    /// <returns></returns>
    public bool isAllWaiting()
    {
        // True only when neither side has started a game.
        return p1.isWaiting && p2.isWaiting;
    }

    /// <summary>
    /// 作成フラグ
    /// </summary>
    bool isInitP1 = false;
    /// <summary>
    /// These are set by Init for each side and cleared by Initialize.
    /// </summary>
    bool isInitP2 = false;

    /// <summary>
    /// プレイヤーが作れる状態かどうか
    /// </summary>
    /// <param name="isPlayer2"></param>
    /// <returns></returns>
    public bool isCreatePlayer(bool isPlayer2)
    {
        //作成許可(初回起動時)
        if (isPlayer2)
        {
            // Before the first Init for a side, creation is always allowed. After that, it is
            // allowed only while that side is in PLAY.
            if (!isInitP2) return true;
        }
        else
        {
            if (!isInitP1) return true;
        }

        //状態から判定
        return isPlay(isPlayer2);
    }

    /// <summary>
    /// ゲームオーバーコンティニューフラグ
    /// </summary>
    public void GameOverContinueOK()
    {
        // Only players in countdown states receive the answer, so a partner in PLAY ignores a
        // continue meant for the other player.
        if(p1.isTimerViewType)
        {
            p1.ContinueScreenOk();
        }

        if (p2.isTimerViewType)
        {
            p2.ContinueScreenOk();
        }
    }

    /// <summary>
    /// The decline answer is routed the same way, and CONTINUE_WAIT turns it into ranking entry.
    /// </summary>
    public void GameOverContinueNG()
    {
        if (p1.isTimerViewType)
        {
            p1.ContinueScreenNg();
        }

        if (p2.isTimerViewType)
        {
            p2.ContinueScreenNg();
        }
    }
    //---------------------------------

    //画面スコアポップアップ
    [SerializeField] ScorePopupManager _scorePopup = null;
    //---------------------------------
    //ゲームオーバー演出
    [SerializeField] GameOverUI _gameOver = null;

    //---------------------------------
    public static int stageLNumber { get; set; }
    /// <summary>
    /// The stage numbers are static and shared by both sides. Start and Initialize reset them to 1.
    /// </summary>
    public static int stageRNumber { get; set; }
    /// <summary>
    /// These images show stageLNumber and stageRNumber from numberSprites every frame.
    /// </summary>
    [SerializeField] private Image stageNumberLeft;
    [SerializeField] private Image stageNumberRight;
}
