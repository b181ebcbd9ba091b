/*
 * Drives screen and scene transitions for the game as a persistent singleton. At startup it waits
 * for the splash and asset bundles, sorts the screen table into scenes that are loaded once and
 * two stage pools, and loads "Main" followed by those scenes additively. Screens register
 * themselves with SetScreen under an id. ChangeScreen resolves the target and runs Change, which
 * shows the stage splash, swaps or unloads stage scenes, waits for OnEndAnimation, then loads and
 * starts the next screen. The current id s_name, the isChange guard and the _isFade/isSkip pair
 * are shared by these coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;
using System;
using System.Linq;

/// <summary>
/// 画面のリスナー登録と遷移用クラス
/// </summary>
public class ScreenManager : Rensaren.Singleton<ScreenManager>
{
    /// <summary>
    /// 画面データ
    /// </summary>
    [SerializeField]
    private Scriptableobject_Screen screenData;

    /// <summary>
    /// 画面管理しているもの
    /// </summary>
    [SerializeField]
    private Dictionary<int, ScreenBase> screenViewList;

    /// <summary>
    /// Full-screen overlay whose alpha the fade coroutines animate; Change resets it to transparent
    /// and hides it once the splash covers the screen.
    /// </summary>
    [Header("Fade")]
    [SerializeField] Image fade;

    [SerializeField] StageSplash stageSplash;
    /// <summary>
    /// Splash widgets shown during a transition. Init must run before SetAlpha and PlayAnimation
    /// for each transition, and End hides the whole group again.
    /// </summary>
    [System.Serializable]
    public class StageSplash
    {
        [SerializeField] GameObject parent;
        [SerializeField] Animator splashAnimator;
        [SerializeField] CanvasGroup splashCanvas;

        /// <summary>
        /// ステージ名用画像
        /// </summary>
        [SerializeField] Image StageLabelImage;

        /// <summary>
        /// ステージ数字用画像(0〜9)
        /// </summary>
        [SerializeField] Sprite[] stageIDs;

        /// <summary>
        /// Shows stageIDs[stageCnt], with the index clamped in Init.
        /// </summary>
        [SerializeField] Image stageID;
        [System.Serializable]
        public struct StageNameData
        {
            public string stageName;
            public Sprite stagenameSprite;
        }

        /// <summary>
        /// Lookup table that GetStageNameSprite searches, ignoring case, by scene name.
        /// </summary>
        [SerializeField] StageNameData[] stageNameList;
        [SerializeField] Image stageName;

        /// <summary>
        /// ステージ名/ステージ数字の装飾
        /// </summary>
        [SerializeField] Sprite[] symbolImages;
        [SerializeField] Image symbol;
        /// <summary>
        /// Index of the next decoration sprite. It persists across transitions, so with 3 sprites
        /// successive stage splashes use 0, 1, 2, 0.
        /// </summary>
        private int selectSymbol = 0;

        /// <summary>
        /// Prepares the splash for screen id. Only STAGE screens keep the name, number, label and
        /// decoration images; every other type hides them, which is also what makes PlayAnimation
        /// skip the animation.
        /// </summary>
        public void Init(int id, int stageCnt, Scriptableobject_Screen screenData)
        {
            ScreenData.Screen? screen = screenData.SelectScreenData(id);
            // An unknown id returns before the parent is activated, so the splash keeps whatever
            // state it had.
            if (screen == null)
            {
                return;
            }

            parent.SetActive(true);
            SetAlpha(0); // 次のシーン以前にアサインメントしているので、非表示にしておく。

            // ステージ名を適用させる。
            var stageNameSprite = GetStageNameSprite(screen.Value.SceneName);
            // When no name matches, the previous stage name sprite stays in place.
            if (stageNameSprite!=null)
            {
                stageName.sprite = stageNameSprite;
            }

            // かざりもろ
            stageName.enabled = true;
            symbol.enabled = true;
            StageLabelImage.enabled = true;
            stageID.enabled   = true;

            // ここのSwitchをもじゃっと
            switch (screen.Value.type)
            {
                // All non-stage types fall through to default and return early, leaving the
                // decorations disabled.
                case ScreenData.ScreenType.LOGO:
                case ScreenData.ScreenType.TITLE:
                case ScreenData.ScreenType.JIKI_SELECT:
                case ScreenData.ScreenType.RANKING:
                case ScreenData.ScreenType.ENDING:
                case ScreenData.ScreenType.STAFF_ROLL:
                default:
                    {
                        // なんもなくしとく
                        stageName.enabled = false;
                        symbol.enabled = false;
                        StageLabelImage.enabled = false;
                        stageID.enabled   = false;
                    }
                    return;

                case ScreenData.ScreenType.STAGE:
                    {
                        SetSymbol();
                        // 0 〜 8 のスプライトで設定。
                        if (stageIDs.Length  <= stageCnt)
                        {
                            // Clamps the index to the last sprite. For example, with 10 sprites a
                            // stageCnt of 12 becomes 9.
                            stageCnt = stageIDs.Length - 1;
                        }
                        stageID.sprite = stageIDs[stageCnt];
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the sprite of the first entry whose name equals stageName after lowercasing
        /// both, so on duplicates the first wins; returns null when nothing matches.
        /// </summary>
        public Sprite GetStageNameSprite(string stageName)
        {

            var f = stageNameList.Where(p => (p.stageName.ToLower() == stageName.ToLower()));

            if (f.Count() > 0)
            {
                return f.First().stagenameSprite;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Does nothing when there are no sprites or no target image; otherwise it applies the
        /// current sprite and advances the cyclic index.
        /// </summary>
        public void SetSymbol()
        {
            if (symbolImages == null)
            {
                return;
            }
            if (symbol == null)
            {
                return;
            }
            if (symbolImages.Length == 0)
            {
                return;
            }

            symbol.sprite = symbolImages[selectSymbol];

            selectSymbol++;
            if (selectSymbol >= symbolImages.Length)
            {
                selectSymbol = 0;
            }
        }
        /// <summary>
        /// Ignored when no CanvasGroup is assigned.
        /// </summary>
        public void SetAlpha(float alpha)
        {
            if (splashCanvas == null)
            {
                return;
            }
            splashCanvas.alpha = (alpha);
        }

        /// <summary>
        /// symbol.enabled serves as the sign that Init took the STAGE branch. The return value
        /// tells Change whether it must wait for OnEndAnimation.
        /// </summary>
        public bool PlayAnimation()
        {
            if (!(symbol.enabled))
            {
                splashAnimator.enabled = false;
                return false;
            }

            splashAnimator.enabled = true;
            splashAnimator.Play("Stage_Fade_slideIn");
            return true;
        }
        public void End()
        {
            parent.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the scene name of the current screen id, or "" when there is no instance or the id
    /// is not in the table (for example the initial -1).
    /// </summary>
    public static string thisScreenName
    {
        get
        {
            if (Instance == null)
            {
                return "";
            }

            ScreenData.Screen? scr = Instance.screenData.SelectScreenData(Instance.s_name);
            if (scr != null)
            {
                return scr.Value.SceneName;
            }
            return "";
        }
    }

    /// <summary>
    /// Id of the current screen. It stays -1 until IEStart sets it to Main, and CallChange
    /// overwrites it with the target right after starting Change.
    /// </summary>
    int s_name = -1;

    /// <summary>
    /// シーンチェンジの最中か
    /// </summary>
    private bool isChange = false;

    /// <summary>
    /// シーンチェンジの最中かのbool
    /// </summary>
    public bool isSceneChange
    {
        // Reads the flag through Instance rather than this object.
        get { return Instance.isChange; }
    }

    [Header("Font OR UI")]
    [SerializeField] GameObject mainGameUI;

    [SerializeField]
    GameObject _virtualPadObj;
    public GameObject virtualPadObj
    {
        get { return _virtualPadObj; }
    }

    /// <summary>
    /// ステージをランダムで決めるときのステージ
    /// あまり良くないが、シーンマネージャが1回しか使わないので..
    /// </summary>
    List<string> shuffleHalfStageScene = new List<string>();

    /// <summary>
    /// 楽な順に決めるときのステージ
    /// あまり良くないが、シーンマネージャが1回しか使わないので..
    /// </summary>
    List<string> LatterHalfStageScene = new List<string>();

    /// <summary>
    /// ステージリストをファイルから持ってくるかどうか
    /// </summary>
    [SerializeField]
    bool isFileStageList = false;

    /// <summary>
    /// ステージリスト
    /// ここにステージが記載がされているので、その順にプレイされる
    /// </summary>
    List<string> stageList = new List<string>();

    /// <summary>
    /// Cleared by each Change before the splash plays and set by OnEndAnimation; Change waits on it
    /// only when an animation started.
    /// </summary>
    private bool isEndAnimation = false;

    /// <summary>
    /// Returns false when no instance exists.
    /// </summary>
    public static bool isFade
    {
        get
        {
            if (Instance == null)
            {
                return false;
            }
            return Instance._isFade;
        }
    }
    /// <summary>
    /// Set by CallFadeIn and cleared by a fade coroutine that completes without being skipped.
    /// CallFadeOut does not set it.
    /// </summary>
    bool _isFade = false;

    // メインシーン終了フラグ
    public static bool isEndCallMain { get; set; } = false;
    /// <summary>
    /// The pending load of "Main". Update releases it once isEndCallMain is true and then clears
    /// it, and IELoadMainScene waits for that clearing.
    /// </summary>
    AsyncOperation endCallMainOperation = null;

    bool isFadeInSceneChange = false;
    Color? fadeInSceneColor;
    /// <summary>
    /// ロード後のシーク
    /// </summary>
    public static float LoadSceneSeek;

    /// <summary>
    /// Set to false by MainAwake and to true when IELoadResourceEnemy has pooled every prefab.
    /// </summary>
    public bool isLoadingResource { get; set; }

    [SerializeField] GameObject[] resourceEnemys;
    [SerializeField] GameObject[] resourceEnemyAnimations;

    /// <summary>
    /// The dictionary is created here so SetScreen works from scenes loaded later. Calling
    /// OnApplicationPause(false) applies the landscape-only setting at launch. DontDestroyOnLoad
    /// keeps this object alive through the single-mode load of "Main".
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        screenViewList = new Dictionary<int, ScreenBase>();
        OnApplicationPause(false);

        DontDestroyOnLoad(Instance.gameObject);
        isEndCallMain = false;
        endCallMainOperation = null;

        SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
    }

    private void SceneManager_activeSceneChanged(UnityEngine.SceneManagement.Scene arg0, UnityEngine.SceneManagement.Scene arg1)
    {
    }

    protected override void Start()
    {
        // Starts the coroutine by name.
        StartCoroutine("IEStart");
    }

    [SerializeField] Splash splash;
    bool isWaitSplash = false;
    /// <summary>
    /// Marks the current screen as Main. isWaitSplash starts true; only when a splash exists and
    /// the language is Japanese is it cleared and the splash played, and IELoadMainScene then waits
    /// until WaitSplash sets it again.
    /// </summary>
    IEnumerator IEStart()
    {
        // スプラッシュはMainシーンに移しました。
        s_name = ScreenData.Screen.Main;

        isWaitSplash = true;
        if (splash != null)
        {
            // Waits 0.2 seconds before checking the language.
            yield return new WaitForSeconds(0.2f);
            if (NXNativePlugins.GetLanguageID() == (int)NXNativePlugins.Language.JAPANESE)
            {
                isWaitSplash = false;
                splash.Play();
            }
        }

        StartCoroutine(IELoadMainScene());
    }

    /// <summary>
    /// Releases the splash wait in IELoadMainScene.
    /// </summary>
    public void WaitSplash()
    {
        isWaitSplash = true;
    }

    Coroutine callMainCoroutine = null;
    void Update()
    {
        // Activates "Main" only after IELoadMainScene has finished its additive loads, and clears
        // the reference so this runs once.
        if (endCallMainOperation != null && isEndCallMain)
        {
            endCallMainOperation.allowSceneActivation = true;
            endCallMainOperation = null;
        }

        _ = screenData.SelectScreenData(s_name).Value.type;
    }

    [SerializeField]
    bool isSkip = false;
    /// <summary>
    /// Startup loader. It waits for the splash and for CustomAssetBundle, classifies the screen
    /// table, loads "Main", additively loads the one-time scenes, and finally initialises the Main
    /// screen once it has registered.
    /// </summary>
    IEnumerator IELoadMainScene()
    {
        if (NXNativePlugins.GetLanguageID() == (int)NXNativePlugins.Language.JAPANESE)
        {
            while (isWaitSplash == false)
            {
                yield return null;
            }
        }

        // アセットバンドル待ち
        while (CustomAssetBundle.AB_Manager.isEndInit  == false)
        {
            yield return null;
        }



        // メインを音無効させて、先にステージを読みこんでおく
        List<string> oneLoadScene = new List<string>();
        AsyncOperation operation;

        // Entries without isLoaded are skipped entirely. Non-stage types go to oneLoadScene, and
        // stages go to the first-half or latter pool according to isFirstHalf.
        for (int i = 0; i < screenData.ScreenDataList.Length; i++)
        {
            if (!screenData.ScreenDataList[i].isLoaded)
            {
                continue;
            }

            switch (screenData.ScreenDataList[i].type)
            {
                case ScreenData.ScreenType.LOGO:
                    oneLoadScene.Add(screenData.ScreenDataList[i].SceneName);
                    break;
                case ScreenData.ScreenType.TITLE:
                    oneLoadScene.Add(screenData.ScreenDataList[i].SceneName);
                    break;
                case ScreenData.ScreenType.JIKI_SELECT:
                    oneLoadScene.Add(screenData.ScreenDataList[i].SceneName);
                    break;
                case ScreenData.ScreenType.RANKING:
                    oneLoadScene.Add(screenData.ScreenDataList[i].SceneName);
                    break;
                case ScreenData.ScreenType.ENDING:
                    oneLoadScene.Add(screenData.ScreenDataList[i].SceneName);
                    break;
                case ScreenData.ScreenType.STAFF_ROLL:
                    oneLoadScene.Add(screenData.ScreenDataList[i].SceneName);
                    break;
                case ScreenData.ScreenType.STAGE:
                    if (screenData.ScreenDataList[i].isFirstHalf)
                    {
                        shuffleHalfStageScene.Add(screenData.ScreenDataList[i].SceneName);
                    }
                    else
                    {
                        LatterHalfStageScene.Add(screenData.ScreenDataList[i].SceneName);
                    }
                    break;
                default:
                    break;
            }
        }

        isEndCallMain = false;
        // Single-mode load of "Main", polled until progress reaches 0.9.
        if (endCallMainOperation == null)
        {
            endCallMainOperation = SceneManager.LoadSceneAsync("Main");
            endCallMainOperation.allowSceneActivation = true;
            while (endCallMainOperation.progress < 0.9f)
            {
                yield return null;
            }
        }

        // ゲーム起動時に必要 なシーンを読みこんでおく
        for (int i = 0; i < oneLoadScene.Count; i++)
        {
            operation = SceneManager.LoadSceneAsync(oneLoadScene[i], LoadSceneMode.Additive);
            yield return operation;
        }
        // Lets Update release endCallMainOperation.
        isEndCallMain = true;

        // Waits until Update has released the Main load and the Main screen has registered itself
        // through SetScreen under s_name.
        while (endCallMainOperation != null||!screenViewList.ContainsKey(s_name) || (screenViewList[s_name] == null))
        {
            yield return null;
        }

        if (screenViewList[s_name] != null)
        {
            screenViewList[s_name].Init();
        }
    }

    /// <summary>
    /// Resets isLoadingResource and starts pooling the enemy prefabs.
    /// </summary>
    public void MainAwake()
    {
        isLoadingResource = false;
        StartCoroutine(IELoadResourceEnemy());
    }

    /// <summary>
    /// Sets LoadSceneSeek to 1 and clears the object pool.
    /// </summary>
    public void CallMain()
    {
        LoadSceneSeek = 1;
        ObjectPoolManager.Clear();


    }

    /// <summary>
    /// Builds stageList from both stage pools through PlayerInfo.NewStageList, passing true with
    /// the first-half pool and false with the latter pool.
    /// </summary>
    public void StageDetermination()
    {
        stageList = PlayerInfo.NewStageList
            (shuffleHalfStageScene.ToArray(), true, LatterHalfStageScene.ToArray(), false);
    }

    /// <summary>
    /// Registers each prefab with Common under a path such as "Prefab/Enemy/" plus the prefab name,
    /// takes one instance from the pool and deactivates it. It handles one prefab per frame to
    /// spread the cost, then sets isLoadingResource.
    /// </summary>
    IEnumerator IELoadResourceEnemy()
    {
        string mainPath = "Prefab/Enemy/";
        for (int i = 0; i < resourceEnemys.Length; i++)
        {
            Common.Insert(mainPath + resourceEnemys[i].name, resourceEnemys[i]);
            ObjectPoolManager.DeActive(ObjectPoolManager.GetObject(resourceEnemys[i]));
            yield return new WaitForEndOfFrame();
        }

        yield return null;
        mainPath = "Prefab/EnemyAnimation/";
        for (int i = 0; i < resourceEnemyAnimations.Length; i++)
        {
            Common.Insert(mainPath + resourceEnemyAnimations[i].name, resourceEnemyAnimations[i]);
            ObjectPoolManager.DeActive(ObjectPoolManager.GetObject(resourceEnemyAnimations[i]));
            yield return new WaitForEndOfFrame();
        }

        isLoadingResource = true;
    }

    /// <summary>
    /// 画面を登録する
    /// </summary>
    /// <param name="s_id"> 引数名と同様 </param>
    public static void SetScreen(int s_id, ScreenBase s_base)
    {
        // Adds the screen or replaces an existing entry for the same id; the call is silently
        // ignored before the singleton exists.
        if (Instance != null)
        {
            if (!Instance.screenViewList.ContainsKey(s_id))
            {
                // 新規
                Instance.screenViewList.Add(s_id, s_base);
            }
            else
            {
                // 上書き
                Instance.screenViewList[s_id] = s_base;
            }
        }
    }

    /// <summary>
    /// Returns false when there is no instance, a change is already running, or CallChange rejects
    /// the id. In that case input pause is lifted here; on success Change lifts it later.
    /// </summary>
    public static bool ChangeScreen(int id)
    {
        bool isSuccess = false;
        if (Instance != null)
        {
            if (!Instance.isChange)
            {
                isSuccess = Instance.CallChange(id);
            }
        }
        if (!isSuccess)
        {
            InputEx.SetPause(false);
        }

        return isSuccess;
    }

    /// <summary>
    /// For ScreenData.Screen.Stage, the real target comes from PlayerInfo.SelectStageName, matched
    /// in lowercase, and id is replaced by that stage's own id. The current screen must be
    /// registered. The coroutine receives the old s_name before s_name is set to the target.
    /// </summary>
    private bool CallChange(int id)
    {
        ScreenData.Screen? scr = null;

        // もしメインだったらプレイヤーのデータを見て次はどこか。
        if (id == ScreenData.Screen.Stage)
        {
            // プレイヤーのオブジェクトから取ってくる
            string selectStageName = PlayerInfo.SelectStageName();
            if (string.IsNullOrEmpty(selectStageName))
            {
                // ステージリストがない！

                return false;
            }

            scr = screenData.SelectScreenData(selectStageName.ToLower());
            if (scr == null)
            {
                return false;
            }

            id = scr.Value.id;
        }
        else
        {
            scr = screenData.SelectScreenData(id);

            if (scr == null)
            {
                // 指定したidが見つからない
                return false;
            }
        }

        if (!screenViewList.ContainsKey(s_name))
        {
            // 指定した画面が開かれていないから遷移できない
            return false;
        }

        if (screenViewList[s_name] == null)
        {
            return false;
        }

        SoundManager.isStopSE = true;
        // チェンジ開始
        isChange = true;

        // The callback makes the target scene the active scene; Change invokes it after loading
        // and unloading.
        StartCoroutine(Change(s_name, id, delegate { if (scr != null) SceneManager.SetActiveScene(SceneManager.GetSceneByName(scr.Value.SceneName)); }));

        s_name = id;

        return true;
    }

    /// <summary>
    /// Full transition between registered screens. Its steps are: optional black fade, splash up,
    /// stage scene load, old screen closed, previous stage unloaded, wait for the animation, active
    /// scene set, next screen loaded, and splash faded out while the next screen starts.
    /// </summary>
    private IEnumerator Change(int old_id, int next_id, UnityEngine.Events.UnityAction callback)
    {
        ScreenBase old_base = screenViewList[old_id];

        ScreenData.ScreenType oldType = 
            (screenData.SelectScreenData(old_id)?.type) ?? ScreenData.ScreenType.NULL;

        ScreenData.ScreenType nextType =
           (screenData.SelectScreenData(next_id)?.type) ?? ScreenData.ScreenType.NULL;

        // For the same type on both sides, such as stage to stage, it forces a black fade at speed
        // 2 (about half a second) and waits until _isFade clears.
        if (oldType == nextType)
        {
            CallFadeIn(2, true);
            while (_isFade)
            {
                yield return null;
            }
        }

        isEndAnimation = false;
        // スプラッシュ表示
        stageSplash.Init(next_id, PlayerInfo.stageUnderWay, screenData);
        // Main game UI is visible only for stage screens.
        mainGameUI.SetActive((nextType == ScreenData.ScreenType.STAGE));
        stageSplash.SetAlpha(1.0f); // アサインメントしている途中に見せないため
        // The overlay is made transparent and hidden because the splash now covers the screen.
        Color c = fade.color;
        c.a = 0;
        fade.color = c;
        fade.gameObject.SetActive(false);

        yield return null;
        bool isAnim = stageSplash.PlayAnimation();
        yield return null;

        SoundManager.isStopSE = false;

        // The minimum wait is 0.1 seconds, or 1.5 seconds for stages while the load sound plays.
        float loadWaitSound = 0.1f;
        // 今は、ステージのみ。
        if (nextType == ScreenData.ScreenType.STAGE)
        {
            SoundManager.CallSE("STAGE_LOAD");
            loadWaitSound = 1.5f;
        }

        AsyncOperation loadAsync = null;

        if (nextType == ScreenData.ScreenType.STAGE)
        {
            // If the selected stage scene is still loaded, for example when replaying it, it is
            // unloaded first so the additive load yields a fresh copy.
            Scene selectStage = SceneManager.GetSceneByName( PlayerInfo.SelectStageName() );
            if(selectStage.IsValid())
            {
                yield return SceneManager.UnloadSceneAsync(selectStage);
            }

            loadAsync = SceneManager.LoadSceneAsync(PlayerInfo.SelectStageName(), LoadSceneMode.Additive);
        }

        old_base.Close();
        old_base.SetActive(true);
        yield return new WaitForSeconds(loadWaitSound);



        if (loadAsync != null)
        {
            yield return loadAsync;
            loadAsync.allowSceneActivation = true;
        }

        // When leaving a stage, the previous stage scene is unloaded and unused assets are freed
        // while the splash still hides the screen.
        if (oldType == ScreenData.ScreenType.STAGE)
        {
            Scene mBeforStage = SceneManager.GetSceneByName(PlayerInfo.GetBeforeStageName());
            if(mBeforStage.IsValid())
            {
                yield return SceneManager.UnloadSceneAsync( mBeforStage );
            }

            // 容量がでかい用に開放
            // 容量がでかいアセットを呼びまくるシーンで良く発生..
            // スプラッシュ中に発生させてしまう！
            yield return Resources.UnloadUnusedAssets();
        }

        // With an animation running, this waits until OnEndAnimation is called; nothing else ends
        // the wait.
        if (isAnim)
        {
            while (isEndAnimation == false)
            {
                yield return null;
            }
        }

        yield return null;

        if (callback != null)
        {
            callback();
        }

        // Logs and stops when the target has no registered screen.
        if (screenViewList[next_id] == null)
        {
            Debug.LogError("not next load scene");
            yield break;
        }

        screenViewList[next_id].SetActive(false);
        screenViewList[next_id].Load();

        yield return null;

        InputEx.SetPause(false);
        float delta = 0;
        bool isStart = false;

        // Fades the splash out over about one second. Each frame adds at most 1 to delta. At 60
        // fps, delta first exceeds 0.25 on frame 16 (16/60 ≈ 0.267), so Init of the next screen
        // runs once while the splash is still about 75% opaque.
        while (delta < 1)
        {
            delta += Mathf.Clamp01(Time.deltaTime);

            stageSplash.SetAlpha(1 - delta);

            if (!isStart && delta > 0.25f)
            {
                screenViewList[next_id].Init();
                isStart = true;
            }

            yield return null;
        }
        stageSplash.End();

        // Reopens ChangeScreen for the next transition.
        isChange = false;
    }

    /// <summary>
    /// Variant that takes the screen objects directly and reads both types from s_name, once before
    /// and once after a frame. It also unloads the old scene when its entry isLoaded, then frees
    /// assets and forces a garbage collection before fading the splash.
    /// </summary>
    private IEnumerator Change(ScreenBase thisBase, ScreenBase nextBase, UnityEngine.Events.UnityAction callback)
    {
        float delta = 0;
        bool isStart = false;


        ScreenData.Screen? oldScreen = screenData.SelectScreenData(s_name);
        ScreenData.ScreenType oldType =
            (oldScreen?.type) ??ScreenData.ScreenType.NULL;

        yield return null;

        if (oldType
            ==
            screenData.SelectScreenData(s_name).Value.type
            )
        {
            CallFadeIn(2, true);
            while (_isFade)
            {
                yield return null;
            }
        }

        isEndAnimation = false;
        // スプラッシュ表示
        stageSplash.Init(s_name,PlayerInfo.stageUnderWay, screenData);
        bool isAnim = stageSplash.PlayAnimation();

        yield return null;
        if(screenData.SelectScreenData(s_name).Value.type == ScreenData.ScreenType.STAGE)
        {
            SoundManager.CallSE("STAGE_LOAD");
        }

        mainGameUI.SetActive((screenData.SelectScreenData(s_name).Value.type == ScreenData.ScreenType.STAGE));
        stageSplash.SetAlpha(1.0f); // アサインメントしている途中に見せないため
        Color c = fade.color;
        c.a = 0;
        fade.color = c;
        fade.gameObject.SetActive(false);
        yield return null;

        thisBase.Close();
        thisBase.SetActive(true);
        yield return null;

        if (callback != null)
        {
            callback();
        }

        nextBase.SetActive(false);
        nextBase.Load();
        yield return null;

        AsyncOperation unloadAsync = null;
        // Only scenes flagged isLoaded are unloaded here.
        if (oldScreen.Value.isLoaded)
        {
            unloadAsync = SceneManager.UnloadSceneAsync(oldScreen.Value.SceneName);
        }


        if (isAnim)
        {
            while (isEndAnimation == false)
            {
                
                yield return null;
            }
        }

        yield return null;

        if (unloadAsync != null)
        {
            while (!unloadAsync.isDone)
            {
                yield return null;
            }

            yield return Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }


        InputEx.SetPause(false);


        delta = 0;
        isStart = false;

        while (delta < 1)
        {
            delta += Mathf.Clamp01(Time.deltaTime);

            stageSplash.SetAlpha(1 - delta);

            if (!isStart && delta > 0.25f)
            {
                nextBase.Init();
                isStart = true;
            }

            yield return null;
        }
        stageSplash.End();

        isChange = false;
    }

    /// <summary>
    /// Returns null when the current id has no registered screen.
    /// </summary>
    public ScreenBase GetCurrentScreen()
    {
        if (!screenViewList.ContainsKey(s_name))
        {
            return null;
        }

        return screenViewList[s_name];
    }
    /// <summary>
    /// On pause, orientation returns to AutoRotation; on resume, only the two landscape
    /// orientations are allowed.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Screen.orientation = ScreenOrientation.AutoRotation;
        }
        else
        {
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;

            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
        }
    }

    /// <summary>
    /// Releases the animation wait in Change; it must be called once the splash animation has
    /// finished.
    /// </summary>
    public void OnEndAnimation()
    {
        isEndAnimation = true;
    }

    #region FadeIN / FadeOut

    /// <summary>
    /// フェードインさせるやつ
    /// </summary>
    /// <param name="speed">速度 : 1が平均値</param>
    public static void CallFadeIn(float speed = 1.0f ,bool isEnforce = false, Color? color = null)
    {
        // Starts a fade to opaque, black unless a colour is given. The call is ignored while a
        // fade is running unless isEnforce is set, which raises isSkip so the running loop breaks
        // and leaves _isFade for the new fade. Per frame delta grows by deltaTime × speed, so
        // speed 2 takes about 0.5 seconds.
        if (((Instance != null) && !Instance._isFade) || isEnforce)
        {
            if (isEnforce)
            {
                Instance.isSkip = true;
            }

            // フェードイン中ではないので、開始させることができる。
            Instance.fade.color = ( color == null ? Color.black : color.Value );
            Instance._isFade = true;
            Instance.StartCoroutine(Instance.FadeInOnly(speed));
        }
    }
    /// <summary>
    /// The two end-of-frame waits give an older fade loop a frame to see isSkip and stop before it
    /// is cleared here.
    /// </summary>
    private IEnumerator FadeInOnly(float speed)
    {
        Color c = fade.color;
        c.a = 0;
        fade.color = c;
        fade.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        isSkip = false;
        yield return null;

        float delta = 0;
        while (delta < 1)
        {
            if (isSkip) { break; }
            delta += Mathf.Clamp01(Time.deltaTime * speed);

            c.a = delta;
            fade.color = c;
            yield return null;
        }
        // A skipped fade leaves _isFade alone for the newer fade to clear; the overlay stays
        // opaque and active.
        if (!isSkip)
        {
            Instance._isFade = false;
        }
    }

    /// <summary>
    /// フェードアウトさせるやつ
    /// </summary>
    /// <param name="speed">速度 : 1が平均値</param>
    public static void CallFadeOut(float speed = 1.0f, bool isEnforce = false, Color? color = null)
    {
        // Same gate and isSkip handling as CallFadeIn, but it does not set _isFade before
        // starting.
        if (((Instance != null) && !Instance._isFade) || isEnforce)
        {
            if (isEnforce)
            {
                Instance.isSkip = true;
            }

            Instance.fade.color = (color == null ? Color.black : color.Value);
            Instance.StartCoroutine(Instance.FadeOutOnly(speed));
        }
    }
    /// <summary>
    /// Runs from opaque to transparent. The overlay is hidden after the loop whether or not the
    /// fade was skipped.
    /// </summary>
    private IEnumerator FadeOutOnly(float speed)
    {
        Color c = fade.color;
        c.a = 1.0f;
        fade.color = c;
        fade.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        isSkip = false;
        yield return null;

        float delta = 0;
        
        while (delta < 1)
        {
            if(isSkip) { break; }
            delta += Mathf.Clamp01(Time.deltaTime * speed);

            c.a = 1 - delta;
            fade.color = c;
            yield return null;
        }

        fade.gameObject.SetActive(false);
        if (!isSkip)
        {
            Instance._isFade = false;
        }
    }
    /// <summary>
    /// フェードアウトさせるやつ
    /// </summary>
    /// <param name="speed">速度 : 1が平均値</param>
    public static void Fade(float speed, bool isEnforce = false, Color? color = null)
    {
        // Same behaviour as CallFadeOut, except that speed has no default.
        if (((Instance != null) && !Instance._isFade) || isEnforce)
        {
            if (isEnforce)
            {
                Instance.isSkip = true;
            }

            Instance.fade.color = (color == null ? Color.black : color.Value);
            Instance.StartCoroutine(Instance.FadeOutOnly(speed));
        }
    }
    /// <summary>
    /// Fades in and then out in one coroutine, clearing isSkip before each half, and always clears
    /// _isFade at the end.
    /// </summary>
    private IEnumerator IEFade(float speed)
    {
        Color c = fade.color;
        c.a = 0;
        fade.color = c;
        fade.gameObject.SetActive(true);
        yield return null;

        isSkip = false;
        yield return null;

        float delta = 0;
        while (delta < 1)
        {
            if (isSkip) { break; }
            delta += Mathf.Clamp01(Time.deltaTime * speed);

            c.a = delta;
            fade.color = c;
            yield return null;
        }

        yield return null;

        isSkip = false;
        yield return null;

        delta = 0;
        while (delta < 1)
        {
            if (isSkip) { break; }
            delta += Mathf.Clamp01(Time.deltaTime * speed);

            c.a = 1 - delta;
            fade.color = c;
            yield return null;
        }

        fade.gameObject.SetActive(false);

        Instance._isFade = false;
    }
    #endregion
}
