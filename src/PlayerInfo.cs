/*
 * Keeps per-run player state in one singleton and exposes it through static properties:
 * characters, scores, stamina, bombs, credits and the stage order. When no instance exists,
 * getters fall back to defaults and setters do nothing, though the bomb, score and stamina setters
 * still forward the value to PlayerUI. Raising a score also adds the gain to that player's current
 * stage score, which AddStageScore later moves into the cleared-stage list. Initialize runs from
 * Awake on the live instance, resets everything from OptionSetting and builds the stage order,
 * which NewStageList can replace.
 */
using System.Collections.Generic;
using shooting;
using UnityEngine;
using System;

public class PlayerInfo : Rensaren.Singleton<PlayerInfo>
{
    /// <summary> 状況に応じてプレイヤー移動の機敏さを調整する係数 </summary>
    public static float speedFactor { get { return (Instance == null) ? 1.0f : Instance._speedFactor; } set { if (Instance != null) Instance._speedFactor = value; } } float _speedFactor = 0.9f;

    /// <summary> 状況に応じてプレイヤー回転の機敏さを調整する係数 </summary>
    public static float rotateFactor { get { return (Instance == null) ? 1.0f : Instance._rotateFactor; } set { if (Instance != null) Instance._rotateFactor = value; } } float _rotateFactor = 0.5f;

    /// <summary> プレイヤーの入力方法タイプ </summary>
    public enum InputType
    {
        TypeA,  // SHOTボタンを押している間移動する
        TypeB,  // MOVEパッドに触れている間移動する
        TypeZ,  // タッチ方式
    }
    /// <summary>
    /// Without an instance this reads as TypeA and assignments are dropped.
    /// </summary>
    public static InputType inputType { get { return (Instance == null) ? InputType.TypeA : Instance._inputType; } set { if (Instance != null) Instance._inputType = value; } }
    /// <summary>
    /// There is no initializer, so this starts at TypeA, the enum's first member.
    /// </summary>
    private InputType _inputType;

    /// <summary> 使用可能キャラクター </summary>
    public enum selectIDs
    {
        /// <summary>
        /// NONE is the default of both character fields, and the clear-list getters and
        /// AddStageScore treat a NONE slot as a player who is not playing.
        /// </summary>
        NONE = 0,
        apache = 1,
        comanche = 2,
        hokum = 3,
    }

    /// <summary> プレイヤーキャラクター種別 </summary>
    public static selectIDs playChara_p1 { get { return (Instance == null) ? selectIDs.NONE : Instance._playChara_p1; } set { if (Instance != null) Instance._playChara_p1 = value; } }

    selectIDs _playChara_p1;
    /// <summary>
    /// Initialize sets this to NONE, so player 2 counts as absent until something assigns a
    /// character.
    /// </summary>
    public static selectIDs playChara_p2 { get { return (Instance == null) ? selectIDs.NONE : Instance._playChara_p2; } set { if (Instance != null) Instance._playChara_p2 = value; } }

    selectIDs _playChara_p2;

    /// <summary> マルチプレイ状態 </summary>
    public static bool isMultiPlay { get { return ObjectPlayer<Player1>.instance != null && ObjectPlayer<Player2>.instance != null; } }

    //残り爆弾数
    public static int p1_bomb { get { return (Instance == null) ? 0 : Instance._p1_bomb; } set { if (Instance != null) Instance._p1_bomb = value; PlayerUI.P1_Bomb = value; } }


    /// <summary>
    /// Initialize overwrites this start value with 0, and Awake runs Initialize on the live
    /// instance.
    /// </summary>
    int _p1_bomb = 2;

    /// <summary>
    /// The setter pushes to PlayerUI even without an instance, so the UI can show a value the
    /// getter then reports as 0.
    /// </summary>
    public static int p2_bomb { get { return (Instance == null) ? 0 : Instance._p2_bomb; } set { if (Instance != null) Instance._p2_bomb = value; PlayerUI.P2_Bomb = value; } }
    int _p2_bomb;

    /// <summary>  1pスコア </summary>
    public static int p1_score { get { return (Instance == null) ? 0 : Instance._p1_score; } set { if (Instance != null) { int addScore = value - Instance._p1_score; if(addScore > 0) { Instance._p1_stage_score.score += addScore; var next = p1_stage_score; next.shotDown += 1; p1_stage_score = next; } Instance._p1_score = value; } PlayerUI.P1_Score = value; } }

    /// <summary>
    /// Unlike p1_score above, a rise here adds only to the stage score and leaves shotDown alone.
    /// Example: going from 1000 to 1500, both setters add 500 to the stage score, but only p1_score
    /// also raises shotDown by 1. A drop or an equal value changes only the total.
    /// </summary>
    public static int p1_score_notShotdown { get { return (Instance == null) ? 0 : Instance._p1_score; } set { if (Instance != null) { int addScore = value - Instance._p1_score; if(addScore > 0) { Instance._p1_stage_score.score += addScore; } Instance._p1_score = value; } PlayerUI.P1_Score = value; } }
    int _p1_score;

    /// <summary> 2pスコア </summary>
    public static int p2_score { get { return (Instance == null) ? 0 : Instance._p2_score; } set { if (Instance != null) { int addScore = value - Instance._p2_score; if( addScore > 0) { Instance._p2_stage_score.score += addScore; var next = p2_stage_score; next.shotDown += 1; p2_stage_score = next; } Instance._p2_score = value; } PlayerUI.P2_Score = value; } }

    /// <summary>
    /// This mirrors p1_score_notShotdown for player 2: gains reach the stage score without counting
    /// a shot-down.
    /// </summary>
    public static int p2_score_notShotdown { get { return (Instance == null) ? 0 : Instance._p2_score; } set { if (Instance != null) { int addScore = value - Instance._p2_score; if (addScore > 0) { Instance._p2_stage_score.score += addScore; } Instance._p2_score = value; } PlayerUI.P2_Score = value; } }

    int _p2_score;

    /// <summary> 1pスタミナ(撃墜されるとゲームオーバーになる) </summary>
    public static int p1_stamina { get { return (Instance == null) ? 0 : Instance._p1_stamina; } set { if (Instance != null) Instance._p1_stamina = value; PlayerUI.P1_Stamina = value; } }

    /// <summary>
    /// Replaced in Initialize by ownMachine - 1, or by 2 in score attack.
    /// </summary>
    int _p1_stamina = 100;

    /// <summary> 2pスタミナ(撃墜されるとゲームオーバーになる) </summary>
    public static int p2_stamina { get { return (Instance == null) ? 0 : Instance._p2_stamina; } set { if (Instance != null) Instance._p2_stamina = value; PlayerUI.P2_Stamina = value; } }
    int _p2_stamina = 100;

    /// <summary> ボンバー消費用燃料量 </summary>
    public static int bomb_cost(bool isPlayer2)
    {
        // Each character has its own constant, and NONE falls to the default and costs 0.
        var select = isPlayer2 ? playChara_p2 : playChara_p1;
        switch (select)
        {
            case selectIDs.apache: return Common.PLAYER_FULL_OPTENERGY_APACHE;
            case selectIDs.comanche: return Common.PLAYER_FULL_OPTENERGY_COMANCHE;
            case selectIDs.hokum: return Common.PLAYER_FULL_OPTENERGY_HOKUM;
            default: return 0;
        }
    }
    /// <summary> 現在設定されているボンバー量を表す(バックヤード：OptionSettingの影響を受ける) </summary>
    public static int bomb_start(bool isPlayer2)
    {
        var select = isPlayer2 ? playChara_p2 : playChara_p1;
        int base_bomb = 0;
        // NONE matches no case, leaves base_bomb at 0, and so yields 0 in both branches below.
        switch (select)
        {
            case selectIDs.apache: base_bomb = Common.PLAYER_FULL_OPTENERGY_APACHE; break;
            case selectIDs.comanche: base_bomb = Common.PLAYER_FULL_OPTENERGY_COMANCHE; break;
            case selectIDs.hokum: base_bomb = Common.PLAYER_FULL_OPTENERGY_HOKUM; break;
        }

        if(scoreAttack)
        {
            // Score attack ignores the option and always doubles the base amount.
            return base_bomb * 2;       //スコアアタック専用クレジット爆弾
        }
        else
        {
            // Example: with optionAttack 3, the start amount is three times the character's
            // full-energy constant.
            return base_bomb * OptionSetting.Instance.optionAttack;
        }
    }
    /// <summary> ボンバーが入る量 </summary>
    public static int bomb_max(bool isPlayer2)
    {
        var select = isPlayer2 ? playChara_p2 : playChara_p1;
        switch (select)
        {
            // These capacity constants are separate from the full-energy constants used by
            // bomb_cost and bomb_start.
            case selectIDs.apache: return Common.DAT_PLAYER_APACHE_OPTENERGY_MAX;
            case selectIDs.comanche: return Common.DAT_PLAYER_COMANCHE_OPTENERGY_MAX;
            case selectIDs.hokum: return Common.DAT_PLAYER_HOKUM_OPTENERGY_MAX;
            default: return 0;
        }

    }

    /// <summary> ゲームオーバーまで残っている回数 </summary>
    public static int credit { get { return (Instance == null) ? 0 : Instance._credit; } set { if (Instance != null) Instance._credit = value; } }
    /// <summary>
    /// Initialize replaces this with continueNum, or with 2 in score attack.
    /// </summary>
    int _credit = 99;
    /// <summary> ゲームの難易度 </summary>
    public static int difficulty { get { return (Instance == null) ? 0 : Instance._difficulty; } set { if (Instance != null) Instance._difficulty = value; } }
    /// <summary>
    /// Neither Initialize nor InitOptionSetting resets this.
    /// </summary>
    int _difficulty = 3;

    /// <summary> 1Pプレイヤー累積スコア </summary>
    public static SCORE p1_stage_score { get { return (Instance == null) ? SCORE.initialize : Instance._p1_stage_score; } set { if (Instance != null) Instance._p1_stage_score = value; } }
    /// <summary>
    /// This collects gains from the score setters during a stage until AddStageScore files it and
    /// resets it.
    /// </summary>
    SCORE _p1_stage_score = SCORE.initialize;
    /// <summary> 1Pクリアステージ情報&スコア (クレジットリセット時に消去) </summary>
    public static SCORE[] p1_clear_stage_list
    {
        get
        {
            // This returns null rather than an empty array for an unused slot. Because
            // playChara_p1 reads NONE when there is no instance, this check also keeps the
            // Instance access below from running without one.
            if (playChara_p1 == selectIDs.NONE)
            {
                return null;
            }
            // Empty until AddStageScore adds the first cleared stage.
            return Instance._p1_clear_stage_list.ToArray();
        }
    }
    List<SCORE> _p1_clear_stage_list = new List<SCORE>();

    /// <summary> 2Pプレイヤー累積スコア </summary>
    public static SCORE p2_stage_score { get { return (Instance == null) ? SCORE.initialize : Instance._p2_stage_score; } set { if (Instance != null) Instance._p2_stage_score = value; } }
    SCORE _p2_stage_score = SCORE.initialize;
    /// <summary> 2Pクリアステージ情報&スコア (クレジットリセット時に消去) </summary>
    public static SCORE[] p2_clear_stage_list
    {
        get
        {
            if (playChara_p2 == selectIDs.NONE)
            {
                // As for player 1, null means no character is in this slot.
                return null;
            }
            // Same rule as player 1: empty until AddStageScore adds to it.
            return Instance._p2_clear_stage_list.ToArray();
        }
    }
    List<SCORE> _p2_clear_stage_list = new List<SCORE>();

    /// <summary> ステージバラエティ </summary>
    public static int stageUnderWay = 0;

    /// <summary> 1p所持武器レベル </summary>
    public static int p1_shot_level = 0;
    /// <summary> 2p所持武器レベル </summary>
    public static int p2_shot_level = 0;

    /// <summary> 全ステージ数 </summary>
    public static int allStageCount { get { return (Instance == null || Instance.playStageNameList == null) ? 0 : Instance.playStageNameList.Length; } }

    /// <summary> プレイヤー情報がクリアされた状態で初期化 </summary>
    public static void Initialize()
    {
        if (Instance == null) return;

        Instance._playChara_p1 = selectIDs.hokum;
        Instance._credit = OptionSetting.Instance.continueNum;
        if(scoreAttack) Instance._credit = 2;       //プレイ料金を２にする。

        // Example: ownMachine 3 gives stamina 2.
        Instance._p1_stamina = OptionSetting.Instance.ownMachine - 1;
        if (scoreAttack) Instance._p1_stamina = 2;                  //プレイ残機数を２にする。

        // Bombs are zeroed through the field, so no PlayerUI update happens here, unlike assigning
        // p1_bomb.
        Instance._p1_bomb = 0;

        p1_shot_level = 0;
        // Index 0 selects the first entry of the stage order built below.
        stageUnderWay = 0;

        Instance._playChara_p2 = selectIDs.NONE;
        Instance._p2_stamina = OptionSetting.Instance.ownMachine - 1;
        if (scoreAttack) Instance._p2_stamina = 2;                  //プレイ残機数を２にする。

        Instance._p2_bomb = 0;

        p2_shot_level = 0;

        // The random names are shuffled in place and the fixed names are appended after them. This
        // replaces any order set by NewStageList, while maxStage keeps whatever value NewStageList
        // last set.
        Instance.playStageNameList = Instance.ShufflingStageName(Instance.RandomStageNameList);


        if (Instance._p1_clear_stage_list != null) { Instance._p1_clear_stage_list.Clear(); }
        Instance._p1_stage_score = SCORE.initialize;
        // The stage score is reset first, so this non-positive change leaves it untouched; the
        // setter also pushes 0 to PlayerUI.
        p1_score = 0;
        if (Instance._p2_clear_stage_list != null) { Instance._p2_clear_stage_list.Clear(); }
        Instance._p2_stage_score = SCORE.initialize;
        p2_score = 0;

        stageAround = 1;

        //プレイヤーのUIを初期化するのも忘れずに
        if (PlayerUI.Instance != null) PlayerUI.Instance.Initialize();
    }

    /// <summary>
    /// Reapplies credit and stamina from the option settings and empties both players' bombs, as
    /// Initialize does, without touching the character, score or stage order.
    /// </summary>
    public static void InitOptionSetting()
    {
        if (Instance == null)
            return;
        Instance._credit = OptionSetting.Instance.continueNum;
        if (scoreAttack) Instance._credit = 2;       //プレイ料金を２にする。

        Instance._p1_stamina = OptionSetting.Instance.ownMachine - 1;
        if (scoreAttack) Instance._p1_stamina = 2;                  //プレイ残機数を２にする。

        // These are direct field writes, so PlayerUI is not told about the zeroed bombs.
        Instance._p1_bomb = 0;

        Instance._p2_stamina = OptionSetting.Instance.ownMachine - 1;
        if (scoreAttack) Instance._p2_stamina = 2;                  //プレイ残機数を２にする。

        Instance._p2_bomb = 0;

        if (scoreAttack)            //スコアアタック専用クレジット２になるように。
        {
            Instance._credit = 2;
        }
    }

    /// <summary> 現在プレイ中のステージをクリアステージに反映させる </summary>
    public static void AddStageScore()
    {
        if (Instance == null)
            return;

        // Only occupied slots file a stage. The stage score is then reset, so the next stage
        // counts from SCORE.initialize.
        if (playChara_p1 != selectIDs.NONE)
        {
            if (Instance._p1_clear_stage_list == null)
            {
                Instance._p1_clear_stage_list = new List<SCORE>();
            }
            Instance._p1_clear_stage_list.Add(Instance._p1_stage_score);
            Instance._p1_stage_score = SCORE.initialize;
        }
        if (playChara_p2 != selectIDs.NONE)
        {
            if (Instance._p2_clear_stage_list == null)
            {
                Instance._p2_clear_stage_list = new List<SCORE>();
            }
            Instance._p2_clear_stage_list.Add(Instance._p2_stage_score);
            Instance._p2_stage_score = SCORE.initialize;
        }
    }


    public static bool isStartClickPlayer2 = false;
    /// <summary>
    /// This is static, so it survives Initialize. Initialize, InitOptionSetting and bomb_start all
    /// read it.
    /// </summary>
    public static bool scoreAttack = false;

    /// <summary>決定したステージ名取得</summary>
    public static string SelectStageName()
    {

        // An index outside the order gives null. Example: with 7 stages, stageUnderWay 7 returns
        // null.
        if (stageUnderWay >= 0 && stageUnderWay < Instance.playStageNameList.Length)
        {

            return Instance.playStageNameList[stageUnderWay];
        }
        return null;
    }

    public static string GetBeforeStageName()
    {
        // The previous index is clamped at 0. Example: stageUnderWay 3 reads index 2, while
        // stageUnderWay 0 returns the first stage itself.
        int wkStageUnderWay = stageUnderWay - 1;
        if (wkStageUnderWay < 0)
        {
            wkStageUnderWay = 0;
        }

        if (wkStageUnderWay >= 0 && wkStageUnderWay < Instance.playStageNameList.Length)
        {

            return Instance.playStageNameList[wkStageUnderWay];
        }
        return null;
    }

    /// <summary> 各周回数 </summary>
    public static int stageAround = 1;
    /// <summary>
    /// The default matches the 4 random plus 3 fixed names, and NewStageList overwrites it with its
    /// own total.
    /// </summary>
    public static int maxStage = 7;

    //シャッフルあり
    string[] RandomStageNameList = { "SUBMERGENCE_CITY", "MARINE_BASE", "SEA_OF_CLOUD", "ALPINE_ARMORED_TRAIN" };
    /// <summary>
    /// Appended unshuffled after the random names when isLocal is true.
    /// </summary>
    string[] StageNameList = { "ASIAN_SLUM", "ORBITAL_ELEVATOR", "AERIAL_CAPITAL"};


    /// <summary>
    /// ステージをシャッフルして配列に入れる
    /// </summary>
    /// <returns>The stage name.</returns>
    /// <param name="RandomStageNameList">Random stage name list.</param>
    /// <param name="isLocal">If set to <c>true</c> is local.</param>
    string[] ShufflingStageName(string[] RandomStageNameList,bool isLocal = true)
    {
        System.Random Sysrandom = new System.Random();
        int n = RandomStageNameList.Length;
        // Fisher–Yates shuffle: each slot from the last down to index 1 swaps with a random slot
        // at or below it. Example with 4 names: k is drawn from 0..3, then 0..2, then 0..1.
        while(n > 1)
        {
            n--;
            // The bound is exclusive, so k can equal n, and then the element stays put.
            int k = Sysrandom.Next(n + 1);
            // The swaps modify the passed array itself, whether that is the RandomStageNameList
            // field or the caller's arrays in NewStageList.
            string temp = RandomStageNameList[k];
            RandomStageNameList[k] = RandomStageNameList[n];
            RandomStageNameList[n] = temp;
        }
        List<string> list = new List<string>(RandomStageNameList);
        // NewStageList passes false, so only Initialize appends the fixed names.
        if (isLocal)
        {
            list.AddRange(StageNameList);

        }
        return list.ToArray();
    }




    /// <summary> プレイステージ順 </summary>
    [SerializeField]
    string[] playStageNameList;


    protected override void Awake()
    {
        base.Awake();

        // A PlayerInfo that is not Instance skips Initialize, because Initialize writes through
        // Instance and would reset that object's data.
        if (this == Instance)
        {
            Initialize();
        }
    }

    /// <summary>
    /// ステージの流れを新しく決める ※"Launcher"シーン中にのみ使用。
    /// </summary>
    public static List<string> NewStageList(string[] fast, bool isFastShuffle, string[] second, bool isSecondShuffle)
    {
        if (Instance == null) return null;

        // Example: 4 first names and 3 second names set maxStage to 7.
        maxStage = fast.Length + second.Length;

        // An unshuffled part is used as given, and a shuffled one is reordered in the caller's
        // array.
        string[] one = isFastShuffle ? Instance.ShufflingStageName(fast, false) : fast;
        string[] two = isSecondShuffle ? Instance.ShufflingStageName(second, false) : second;

        List<string> list = new List<string>();
        list.AddRange(one);
        list.AddRange(two);
        // The stored array is a copy separate from the returned list. stageUnderWay is not reset
        // here.
        Instance.playStageNameList = list.ToArray();
        return list;
    }
}
