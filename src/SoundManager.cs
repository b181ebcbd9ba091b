/*
 * Plays sound effects, music and jingles that are described by three sound-list assets. Each clip
 * is loaded on first use and cached under a key with a category prefix. Every public entry point
 * is static and first calls CheckSingleTon, which finds or builds the SoundManager instance that
 * owns the AudioSources. Sound effects rotate through a fixed pool of 50 sources, and boss effects
 * get one looping source per key. Music alternates between two sources so that a fade change can
 * lower the mixer, swap sources and restore the level. Jingles play one-shot on their own source.
 * Volumes come from the option settings and are re-applied to the pooled, music and jingle sources
 * every frame.
 */
using CustomAssetBundle;
using Rensaren;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : Singleton<SoundManager>
{
    /// <summary>
    /// This is static, so it outlives any one instance. Awake sets it to 1 only while it is still
    /// zero, so a value set earlier is kept.
    /// </summary>
    public static float speed { get; set; }

    /// <summary>
    /// 効果音のデータ<br/>
    /// 敵被弾や武器使用音など
    /// </summary>
    public Scriptableobject_SOUNDLIST SEsoundList;

    /// <summary>
    /// BGMのデータ<br/>
    /// </summary>
    public Scriptableobject_SOUNDLIST BGMsoundList;

    /// <summary>
    /// ジングルのデータ<br/>
    /// </summary>
    public Scriptableobject_SOUNDLIST JinglesoundList;

    /// <summary>
    /// These mixer groups come from the inspector. Awake routes the SE pool to mixSeGroup, the
    /// music sources to mixBgmGroup and the jingle source to minJingleGroup. The fade change writes
    /// the exposed "BGMVolume" parameter of the mixer behind mixBgmGroup.
    /// </summary>
    public AudioMixerGroup mixBgmGroup;
    public AudioMixerGroup mixSeGroup;
    public AudioMixerGroup minJingleGroup;

    /// <summary>
    /// This is a fixed pool of SE sources used round-robin. playSESource is the slot the next
    /// CallSE plays on, and it is kept in 0..49 by wrapping after each play.
    /// </summary>
    private AudioSource[] seSource;
    private const int maxSESource = 50;
    private int playSESource;

    /// <summary>
    /// These are two looping music sources. A fade change loads the new clip into the idle one and
    /// switches to it, while a plain change always plays on bgmSource1.
    /// </summary>
    AudioSource bgmSource1;
    AudioSource bgmSource2;
    AudioSource jingleSource;
    bool isPlayBGMSource1;
    bool isPlayBGMSource2;
    /// <summary>
    /// This is set at the end of Awake, and it is checked together with zero before speed and
    /// jingleValue get their default.
    /// </summary>
    bool isInit;
    /// <summary>
    /// This is the fade rate per unscaled second. At 1.5 the fade-out reaches silence after about
    /// 0.67 s, and lower values fade more slowly.
    /// </summary>
    [SerializeField]
    private float fadespeed = 1.5f;
    /// <summary>
    /// The running fade change, and the mixer level it found, which it restores at its end.
    /// </summary>
    Coroutine fadeChange;
    float fadeRestoreV;

    /// <summary>
    /// SEの音量
    /// </summary>
    public static float seValue
    {
        get
        {
            // Lerp clamps its third argument to 0..1. An option value of 0 gives 0, 10 gives 0.15,
            // and 20 or more gives the 0.3 maximum.
            return Mathf.Lerp(0f, 0.3f, 0.05f * OptionSetting.Instance.seVolume);
        }
    }

    /// <summary>
    /// BGMの音量
    /// </summary>
    public static float bgmValue
    {
        get
        {
            // This uses the same mapping as seValue, but up to 1. An option value of 10 gives 0.5,
            // and 20 or more gives 1.
            return Mathf.Lerp(0f, 1f, 0.05f * OptionSetting.Instance.bgmVolume);
        }
    }

    /// <summary>
    /// ジングルの音量
    /// </summary>
    public static float jingleValue { get; set; }

    //クリップの読み込み済みデータ
    private Dictionary<string, AudioClip> clipDataList;

    //ボスの音が増殖すると嫌なのでDictionaryで管理
    private Dictionary<string, AudioSource> bossSESource = new Dictionary<string, AudioSource>();

    /// <summary>
    /// When this is true, the index and name overloads of CallSE play nothing. The overload that
    /// takes the data entry directly does not read it, and boss SEs are not affected.
    /// </summary>
    public static bool isStopSE = false;

    //SEの呼出制限
    private static Dictionary<string, float> waitCallSE = new Dictionary<string, float>();

    #region privateメソッド
    /// <summary>
    /// クリップを登録
    /// </summary>
    /// <param name="key">名前</param>
    /// <param name="data">クリップ</param>
    private void AddClipData(string key, AudioClip data)
    {
        //なければ登録
        if (clipDataList.ContainsKey(key) == false)
        {
            // A key that is already present is left alone, so the first clip stored under a key
            // stays in the cache.
            clipDataList.Add(key, data);
        }
    }
    #endregion

    #region unityイベント
    //初期化
    protected override void Awake()
    {
        base.Awake();

        //未設定は
        if (speed == 0 && isInit == false)
        {
            // speed and jingleValue are static, so a value set before this instance woke is kept.
            // Only a value that is still zero gets the default of 1.
            speed = 1.0f;
        }
        //未設定は
        if (jingleValue == 0 && isInit == false)
        {
            jingleValue = 1.0f;
        }

        //SE用のコンポーネント追加
        seSource = new AudioSource[maxSESource];
        // All 50 SE sources are created up front, each non-looping and routed to the SE mixer
        // group. CallSE then only swaps the clip and calls Play.
        for (int i = 0; i < maxSESource; i++)
        {
            seSource[i] = gameObject.AddComponent<AudioSource>();
            seSource[i].volume = seValue;
            seSource[i].loop = false;
            seSource[i].playOnAwake = false;
            seSource[i].outputAudioMixerGroup = mixSeGroup;
        }

        //BGM用のコンポーネント追加
        if (bgmSource1 == null)
        {
            // The null checks keep any sources already assigned. Both music sources loop by
            // default, but CallBGM overwrites loop with each entry's isLoop.
            bgmSource1 = gameObject.AddComponent<AudioSource>();
            bgmSource1.volume = bgmValue;
            bgmSource1.loop = true;
            bgmSource1.playOnAwake = false;
            bgmSource1.outputAudioMixerGroup = mixBgmGroup;
        }

        if (bgmSource2 == null)
        {
            bgmSource2 = gameObject.AddComponent<AudioSource>();
            bgmSource2.volume = bgmValue;
            bgmSource2.loop = true;
            bgmSource2.playOnAwake = false;
            bgmSource2.outputAudioMixerGroup = mixBgmGroup;
        }

        if (jingleSource == null)
        {
            // The jingle source does not loop and starts at jingleValue. CallJingle plays on it
            // with PlayOneShot.
            jingleSource = gameObject.AddComponent<AudioSource>();
            jingleSource.volume = jingleValue;
            jingleSource.loop = false;
            jingleSource.playOnAwake = false;
            jingleSource.outputAudioMixerGroup = minJingleGroup;
        }

        // Volumes are pushed at once only when the option settings have finished loading.
        // Otherwise the first Update sets them.
        if (OptionSetting.Instance != null && OptionSetting.Instance.IsLoaded)
        {
            UpdateVolume();
        }

        //データ読み込み
        clipDataList = new Dictionary<string, AudioClip>();

        // The clip cache is created just above, so it exists before Start preloads music into it.
        isInit = true;
    }

    void Start()
    {
        // Preloading runs in Start, after Awake has created the clip cache.
        InitLoadFileAll();
    }

    void Update()
    {
        // The option volumes are re-applied every frame, so a settings change takes effect within
        // one frame. Boss SE sources are not in this pass and keep the volume they were created
        // with.
        for (int i = 0; i < maxSESource; i++)
        {
            seSource[i].volume = seValue;
        }
        if (bgmSource1 != null)
        {
            bgmSource1.volume = bgmValue;
        }
        if (bgmSource2 != null)
        {
            bgmSource2.volume = bgmValue;
        }
        if (jingleSource != null)
        {
            jingleSource.volume = jingleValue;
        }
    }

    #endregion

    #region publicメソッド

    /// <summary>
    /// 音量調整
    /// </summary>
    public void UpdateVolume()
    {
        // This does the same work as the Update pass but without null checks, so the music and
        // jingle sources must already exist.
        for (int i = 0; i < maxSESource; i++)
        {
            seSource[i].volume = seValue;
        }
        bgmSource1.volume = bgmValue;
        bgmSource2.volume = bgmValue;
        jingleSource.volume = jingleValue;
    }

    /// <summary>
    /// 共通で呼び出すサウンドを全部ロード
    /// </summary>
    public void InitLoadFileAll()
    {
        // These calls preload the music entries at these indexes of BGMsoundList. An index at or
        // past the list length is skipped by LoadOnlySoundBGM.
        LoadOnlySoundBGM(0);
        LoadOnlySoundBGM(1);
        LoadOnlySoundBGM(5);
        LoadOnlySoundBGM(7);
        LoadOnlySoundBGM(10);
    }

    /// <summary>
    /// シングルトン生成<br/>
    /// 手動でSoundManagerを配置しておくと手動分も引っこ抜くので最もいい使用法になるかも
    /// </summary>
    static private bool CheckSingleTon()
    { 
        // Once an instance is set, the check ends here, so the lookup below runs only while no
        // instance is known.
        if (Instance != null)
            return true;

        bool isCreate = false;

        //アプリ-SEManager非設置
        if (Instance == null)
            isCreate = true;
        //破棄後は null 参照になるため、Unity の Null 参照比較を行う
        else if (Instance.gameObject == null)
        {
            Instance = null;
            isCreate = true;
        }

        if (isCreate)
        {
            //シーンに存在しているSoundManagerを取得
            //手動で設置したSoundManager生かしておく
            Instance = FindObjectOfType<SoundManager>();
            if (Instance == null)
            {
                //新規作成
                GameObject soundManager = new GameObject("__SoundManager");
                // With none in the scene, a new object named "__SoundManager" gets the component.
                // The code then gives it a fresh array of 50 SE sources and, where still null,
                // music and jingle sources, each set to the current option volume.
                Instance = soundManager.AddComponent<SoundManager>();

                //SE用のコンポーネント追加
                Instance.seSource = new AudioSource[maxSESource];
                for (int i = 0; i < maxSESource; i++)
                {
                    if (Instance.seSource[i] == null)
                    {
                        Instance.seSource[i] = soundManager.AddComponent<AudioSource>();
                        Instance.seSource[i].volume = seValue;
                    }
                }

                //BGM用のコンポーネント追加
                if (Instance.bgmSource1 == null)
                {
                    Instance.bgmSource1 = soundManager.AddComponent<AudioSource>();
                    Instance.bgmSource1.volume = bgmValue;
                }

                if (Instance.bgmSource2 == null)
                {
                    Instance.bgmSource2 = soundManager.AddComponent<AudioSource>();
                    Instance.bgmSource2.volume = bgmValue;
                }

                if (Instance.jingleSource == null)
                {
                    Instance.jingleSource = soundManager.AddComponent<AudioSource>();
                    Instance.jingleSource.volume = jingleValue;
                }
            }
        }

        // This returns false only when neither the lookup nor the creation produced an instance,
        // and callers then do nothing.
        if (Instance == null)
            return false;
        return true;
    }

    /// <summary>
    /// SEを呼び出す<br/>
    /// id番目のサウンドを呼び出す
    /// </summary>
    /// <param name="id"></param>
    static public void CallSE(int id)
    {
        if (CheckSingleTon() && Instance.SEsoundList != null && !isStopSE)
        {
            // An id at or past the list length is ignored rather than indexed.
            if (id < Instance.SEsoundList.List.Length)
            {
                Scriptableobject_Base.SE data = Instance.SEsoundList.List[id];
                if (data != null)
                {
                    CallSE(data);
                }
            }
        }
    }

    /// <summary>
    /// SEを呼び出す
    /// </summary>
    /// <param name="name"></param>
    static public void CallSE(string name)
    {
        if (CheckSingleTon() && Instance.SEsoundList != null && !isStopSE)
        {
            // The first entry with a matching fileName wins, and an unknown name plays nothing.
            var datas = Instance.SEsoundList.List.Where(p => p.fileName == name);
            if (datas.Count() > 0)
            {
                Scriptableobject_Base.SE data = datas.First();
                if (data != null)
                {
                    CallSE(data);
                }
            }
        }
    }

    /// <summary>
    /// SEを呼び出す
    /// </summary>
    /// <param name="data"></param>
    static public void CallSE(Scriptableobject_Base.SE data)
    {
        if (CheckSingleTon())
        {
            // Keys carry a category prefix, so an SE, a music track and a jingle with the same
            // fileName stay separate entries in the one clip cache.
            string key = "SE_" + data.fileName;

            //読み込み済みをチェック
            AudioClip clip = Instance.clipDataList.ContainsKey(key) ? Instance.clipDataList[key] : null;
            // A cache miss loads through GetClip and stores the result. This happens before the
            // same-frame check below, so a call that is then dropped still leaves the clip cached.
            if (clip == null)
            {
                //初回ロード
                clip = GetClip(data.ResourceLoadPath, data.AssetBundleName, data.AssetBundlePath);
                //ロードデータを登録
                Instance.AddClipData(key, clip);
            }

            //---------------ここから連続再生防止処理--------------------------------

            if (waitCallSE.ContainsKey(key))
            {
                //まだ
                if (waitCallSE[key] >= Time.unscaledTime)
                    return; //リターン

                // Reaching this line means the stored time is from an earlier frame.
                // Time.unscaledTime does not change within a frame, so storing it now blocks any
                // further call for this key in the same frame. For example, two calls at 3.20 s
                // play once, and a call at 3.22 s plays again. waitCallSE is static, so the limit
                // is shared by every instance.
                waitCallSE[key] = Time.unscaledTime;
            }
            else
            {
                // The first call for a key records its time and plays.
                waitCallSE.Add(key, Time.unscaledTime);
            }

            //---------------ここまで連続再生防止処理--------------------------------

            //再生
            Instance.seSource[Instance.playSESource].volume = seValue;
            // The current pool slot gets the clip whatever it is doing. With 50 slots, the 51st
            // play reuses slot 0 and cuts off its sound if it is still running.
            Instance.seSource[Instance.playSESource].clip = clip;
            Instance.seSource[Instance.playSESource].Play();
            Instance.playSESource++;
            // After slot 49 the next play uses slot 0.
            if (Instance.playSESource >= maxSESource)
            {
                Instance.playSESource = 0;
            }
        }
    }

    /// <summary>
    /// ボスのSEを呼び出す
    /// </summary>
    static public void CallBossSE(string name) {
        // Unlike CallSE, boss SEs ignore isStopSE and the same-frame limit. Each key has at most
        // one source, held in bossSESource.
        if (CheckSingleTon() && Instance.SEsoundList != null) {
            var datas = Instance.SEsoundList.List.Where(p => p.fileName == name);
            if (datas.Count() > 0) {
                Scriptableobject_Base.SE data = datas.First();
                if (data != null) {
                    string key = "SE_" + data.fileName;

                    //読み込み済みをチェック
                    AudioClip clip = Instance.clipDataList.ContainsKey(key) ? Instance.clipDataList[key] : null;
                    if (clip == null) {
                        //初回ロード
                        clip = GetClip(data.ResourceLoadPath, data.AssetBundleName, data.AssetBundlePath);
                        //ロードデータを登録
                        Instance.AddClipData(key, clip);
                    }

                    //登録済みなら再生し直すだけ
                    if (Instance.bossSESource.ContainsKey(key)) {
                        // A known key restarts its existing source from the beginning instead of
                        // adding another one, so repeated calls never stack copies.
                        Instance.bossSESource[key].Play();
                        return;
                    }

                    //ボス戦のSEを専用のやつで鳴らす。
                    AudioSource bossSE = Instance.gameObject.AddComponent<AudioSource>();
                    bossSE.clip = clip;
                    bossSE.volume = seValue;
                    bossSE.loop = true;
                    bossSE.playOnAwake = false;
                    bossSE.Play();

                    //ボスSE管理ディクショナリに登録
                    Instance.bossSESource.Add(key, bossSE);
                }
            }
        }
    }

    /// <summary>
    /// ボスのSEを停止する
    /// </summary>
    static public void StopBossSE(string name = "ALL DELETE SE") {
        // The default "ALL DELETE SE" stops every boss SE, but only when no SE entry has that
        // fileName. A real name stops only its own key, and a name found nowhere does nothing.
        // SEsoundList must be set even for the stop-all case.
        if (CheckSingleTon() && Instance.SEsoundList != null) {
            var datas = Instance.SEsoundList.List.Where(p => p.fileName == name);
            if (datas.Count() > 0) {
                Scriptableobject_Base.SE data = datas.First();
                if (data != null) {
                    string key = "SE_" + data.fileName;

                    //読み込み済みをチェック
                    AudioClip clip = Instance.clipDataList.ContainsKey(key) ? Instance.clipDataList[key] : null;
                    if (clip == null) {
                        //初回ロード
                        clip = GetClip(data.ResourceLoadPath, data.AssetBundleName, data.AssetBundlePath);
                        //ロードデータを登録
                        Instance.AddClipData(key, clip);
                    }

                    //ボスディクショナリでチェック
                    if (Instance.bossSESource.ContainsKey(key)) {
                        //削除
                        Destroy(Instance.bossSESource[key]);
                        // The entry is dropped at once, so a later CallBossSE for this name builds
                        // a fresh source.
                        Instance.bossSESource.Remove(key);
                        return;
                    }
                }
            }
            else if (name == "ALL DELETE SE"){
                // Destroy does not modify the dictionary, so the loop over Keys is not disturbed.
                // The dictionary is cleared only after the loop.
                foreach (var key in Instance.bossSESource.Keys) {
                    Destroy(Instance.bossSESource[key]);
                }
                Instance.bossSESource.Clear();
            }
        }
    }

    /// <summary>
    /// BGMを呼び出す<br/>
    /// id番目のサウンドを呼び出す
    /// </summary>
    /// <param name="id"></param>
    static public void CallBGM(int id, bool isFadeChange = false)
    {
        if (CheckSingleTon() && Instance.BGMsoundList != null)
        {
            // Indexes at or beyond the list length are ignored.
            if (id < Instance.BGMsoundList.List.Length)
            {
                Scriptableobject_Base.SE data = Instance.BGMsoundList.List[id];
                if (data != null)
                {
                    CallBGM(data, isFadeChange);
                }
            }
        }
    }

    /// <summary>
    /// BGMを呼び出す
    /// </summary>
    /// <param name="name"></param>
    /// <param name="isFadeChange">フェードMIX変更のフラグ</param>
    static public void CallBGM(string name, bool isFadeChange = false)
    {
        if (CheckSingleTon() && Instance.BGMsoundList != null)
        {
            var datas = Instance.BGMsoundList.List.Where(p => p.fileName == name);
            if (datas.Count() > 0)
            {
                Scriptableobject_Base.SE data = datas.First();
                if (data != null)
                {
                    CallBGM(data, isFadeChange);
                }
            }
        }
    }

    /// <summary>
    /// BGMを呼び出す
    /// </summary>
    /// <param name="data"></param>
    /// <param name="isFadeChange">フェードMIX変更のフラグ</param>
    static public void CallBGM(Scriptableobject_Base.SE data, bool isFadeChange)
    {
        if (CheckSingleTon())
        {
            // The BGM_ prefix keeps music apart from SE and jingle entries with the same fileName.
            string key = "BGM_" + data.fileName;

            //読み込み済みをチェック
            AudioClip clip = Instance.clipDataList.ContainsKey(key) ? Instance.clipDataList[key] : null;
            if (clip == null)
            {
                //初回ロード
                clip = GetClip(data.ResourceLoadPath, data.AssetBundleName, data.AssetBundlePath);
                //ロードデータを登録
                Instance.AddClipData(key, clip);
            }

            //フェードしてチェンジするモードなら
            if (isFadeChange)
            {
                //同じ曲を再生中なら何もしない
                if (Instance.bgmSource1.isPlaying)
                {
                    // The playing source decides the target. With bgmSource1 playing, the new clip
                    // goes to bgmSource2, unless bgmSource1 already holds it, in which case
                    // nothing changes.
                    if (Instance.bgmSource1.clip == clip)
                    {
                        return;
                    }
                    Instance.bgmSource2.clip = clip;
                    Instance.bgmSource2.loop = data.isLoop;
                }
                else
                {
                    // When bgmSource1 is idle, bgmSource2 is treated as the current source, and
                    // the clip goes to bgmSource1. So from silence, for example after StopBGM
                    // cleared both clips, the fade ends with bgmSource1 playing.
                    if (Instance.bgmSource2.clip == clip)
                    {
                        return;
                    }
                    Instance.bgmSource1.clip = clip;
                    Instance.bgmSource1.loop = data.isLoop;
                }
                // A call during a running fade takes its place: the level to restore stays the one
                // found before the first fade lowered it.
                if (Instance.fadeChange != null)
                {
                    // Stopping the old fade leaves the mixer at whatever level it had reached. The
                    // new fade reads that level as its start and continues down from it.
                    Instance.StopCoroutine(Instance.fadeChange);
                }
                else
                {
                    // GetFloat reads the same exposed "BGMVolume" parameter that FadeChangeBGM
                    // writes.
                    Instance.mixBgmGroup.audioMixer.GetFloat("BGMVolume", out Instance.fadeRestoreV);
                }
                // The running fade is kept in fadeChange so that a later fade call can stop it,
                // and the coroutine sets the field back to null when it finishes.
                Instance.fadeChange = Instance.StartCoroutine(Instance.FadeChangeBGM());
            }
            else
            {
                //一旦全部止めて
                if (Instance.bgmSource1.isPlaying)
                    Instance.bgmSource1.Stop();
                if (Instance.bgmSource2.isPlaying)
                    Instance.bgmSource2.Stop();
                // A plain change stops both sources and always plays on bgmSource1. If the same
                // clip was already playing, it restarts from the beginning.
                Instance.bgmSource1.clip = clip;
                Instance.bgmSource1.loop = data.isLoop;
                Instance.bgmSource1.Play();
            }
        }
    }

    /// <summary>
    /// フェードしてBGMを切り替える
    /// </summary>
    private IEnumerator FadeChangeBGM()
    {
        string volumeKey = "BGMVolume";

        float bgmV = 0;
        // -80 is the bottom of the mixer's decibel range and is used as silence.
        float lowV = -80;

        // The start level is read fresh. A fade that replaced a stopped one therefore begins from
        // the partly lowered level, not from fadeRestoreV.
        mixBgmGroup.audioMixer.GetFloat(volumeKey, out bgmV);

        float delta = 0;
        //フェードアウト
        while (delta <= 1f)
        {
            // Each frame adds unscaledDeltaTime × fadespeed, at most 1 per frame. At 60 fps and
            // 1.5 the step is 0.025, so about 40 frames pass before delta exceeds 1. Unscaled time
            // keeps the fade moving when timeScale is 0.
            delta += Mathf.Clamp01(Time.unscaledDeltaTime * fadespeed);
            mixBgmGroup.audioMixer.SetFloat(volumeKey, Mathf.Lerp(bgmV, lowV, delta));
            yield return null;
        }
        mixBgmGroup.audioMixer.SetFloat(volumeKey, lowV);

        // This records which source is stopped, so that the other one, which holds the clip
        // CallBGM loaded, is started next.
        bool is1Playing = false;
        //停止して演奏を切り替える
        if (bgmSource1.isPlaying)
        {
            bgmSource1.Stop();
            is1Playing = true;
        }
        else
        {
            bgmSource2.Stop();
            is1Playing = false;
        }

        // An end-of-frame wait separates Stop and Play, so the old track has stopped before the
        // new one starts while the mixer is still silent.
        yield return new WaitForEndOfFrame();

        if (is1Playing)
        {
            bgmSource2.Play();

        }
        else
        {
            bgmSource1.Play();
        }

        // The level comes back one frame end after Play.
        yield return new WaitForEndOfFrame();
        //音量を戻す
        mixBgmGroup.audioMixer.SetFloat(volumeKey, fadeRestoreV);
        // Clearing this lets the next fade call read the mixer level afresh as the one to restore.
        fadeChange = null;
        yield return null;
    }

    /// <summary>
    /// BGM停止
    /// </summary>
    static public void StopBGM()
    {
        if (CheckSingleTon())
        {
            if (Instance.bgmSource1 != null)
            {
                // Clearing the clips means a later fade call never matches a stopped clip and
                // returns early, so the same track can be started again.
                Instance.bgmSource1.Stop();
                Instance.bgmSource1.clip = null;
            }

            if (Instance.bgmSource2 != null)
            {
                Instance.bgmSource2.Stop();
                Instance.bgmSource2.clip = null;
            }
        }
    }

    /// <summary>
    /// ジングルを呼び出す<br/>
    /// id番目のサウンドを呼び出す
    /// </summary>
    /// <param name="id"></param>
    static public void CallJingle(int id)
    {
        if (CheckSingleTon() && Instance.JinglesoundList != null)
        {
            if (id < Instance.JinglesoundList.List.Length)
            {
                Scriptableobject_Base.SE data = Instance.JinglesoundList.List[id];
                if (data != null)
                {
                    CallJingle(data);
                }
            }
        }
    }

    /// <summary>
    /// ジングルを呼び出す
    /// </summary>
    /// <param name="name"></param>
    static public void CallJingle(string name)
    {
        if (CheckSingleTon() && Instance.JinglesoundList != null)
        {
            var datas = Instance.JinglesoundList.List.Where(p => p.fileName == name);
            if (datas.Count() > 0)
            {
                Scriptableobject_Base.SE data = datas.First();
                if (data != null)
                {
                    CallJingle(data);
                }
            }
        }
    }

    /// <summary>
    /// ジングルを呼び出す
    /// </summary>
    /// <param name="data"></param>
    static public void CallJingle(Scriptableobject_Base.SE data)
    {
        if (CheckSingleTon())
        {
            string key = "JINGLE_" + data.fileName;

            //読み込み済みをチェック
            AudioClip clip = Instance.clipDataList.ContainsKey(key) ? Instance.clipDataList[key] : null;
            if (clip == null)
            {
                //初回ロード
                clip = GetClip(data.ResourceLoadPath, data.AssetBundleName, data.AssetBundlePath);
                //ロードデータを登録
                Instance.AddClipData(key, clip);
            }

            // PlayOneShot lets jingles overlap on the one source instead of replacing its clip.
            Instance.jingleSource.PlayOneShot(clip, jingleValue);
        }

    }

    /// <summary>
    /// SEをロードするのみ（非同期用）
    /// </summary>
    /// <param name="id"></param>
    static public void LoadOnlySoundSE(int id)
    {
        // This fills the cache the way CallSE does, under the same SE_ key, without playing.
        // GetClip finishes before this method returns, so the clip is ready for the next CallSE.
        if (CheckSingleTon() && Instance.SEsoundList != null)
        {
            if (id < Instance.SEsoundList.List.Length)
            {
                Scriptableobject_Base.SE data = Instance.SEsoundList.List[id];
                if (data != null)
                {
                    string key = "SE_" + data.fileName;

                    //読み込み済みをチェック
                    AudioClip clip = Instance.clipDataList.ContainsKey(key) ? Instance.clipDataList[key] : null;
                    if (clip == null)
                    {
                        //初回ロード
                        clip = GetClip(data.ResourceLoadPath, data.AssetBundleName, data.AssetBundlePath);
                        //ロードデータを登録
                        Instance.AddClipData(key, clip);
                    }
                }
            }
        }
    }

    /// <summary>
    /// SEをロードするのみ<br/>
    /// 非同期用
    /// </summary>
    static public void LoadOnlySoundSE(string name)
    {
        // The name lookup takes the first matching entry, as CallSE(string) does.
        if (CheckSingleTon() && Instance.SEsoundList != null)
        {
            var datas = Instance.SEsoundList.List.Where(p => p.fileName == name);
            if (datas.Count() > 0)
            {
                Scriptableobject_Base.SE data = datas.First();
                if (data != null)
                {
                    string key = "SE_" + data.fileName;

                    //読み込み済みをチェック
                    AudioClip clip = Instance.clipDataList.ContainsKey(key) ? Instance.clipDataList[key] : null;
                    if (clip == null)
                    {
                        //初回ロード
                        clip = GetClip(data.ResourceLoadPath, data.AssetBundleName, data.AssetBundlePath);
                        //ロードデータを登録
                        Instance.AddClipData(key, clip);
                    }
                }
            }
        }
    }

    /// <summary>
    /// BGMをロードするのみ<br/>
    /// 非同期用
    /// </summary>
    /// <param name="id"></param>
    static public void LoadOnlySoundBGM(int id)
    {
        // This caches the clip under the BGM_ key as CallBGM does, and it is the overload
        // InitLoadFileAll uses.
        if (CheckSingleTon() && Instance.BGMsoundList != null)
        {
            if (id < Instance.BGMsoundList.List.Length)
            {
                Scriptableobject_Base.SE data = Instance.BGMsoundList.List[id];
                if (data != null)
                {
                    string key = "BGM_" + data.fileName;

                    //読み込み済みをチェック
                    AudioClip clip = Instance.clipDataList.ContainsKey(key) ? Instance.clipDataList[key] : null;
                    if (clip == null)
                    {
                        //初回ロード
                        clip = GetClip(data.ResourceLoadPath, data.AssetBundleName, data.AssetBundlePath);
                        //ロードデータを登録
                        Instance.AddClipData(key, clip);
                    }
                }
            }
        }
    }

    /// <summary>
    /// BGMをロードするのみ<br/>
    /// 非同期用
    /// </summary>
    static public void LoadOnlySoundBGM(string name)
    {
        if (CheckSingleTon() && Instance.BGMsoundList != null)
        {
            var datas = Instance.BGMsoundList.List.Where(p => p.fileName == name);
            if (datas.Count() > 0)
            {
                Scriptableobject_Base.SE data = datas.First();
                if (data != null)
                {
                    string key = "BGM_" + data.fileName;

                    //読み込み済みをチェック
                    AudioClip clip = Instance.clipDataList.ContainsKey(key) ? Instance.clipDataList[key] : null;
                    if (clip == null)
                    {
                        //初回ロード
                        clip = GetClip(data.ResourceLoadPath, data.AssetBundleName, data.AssetBundlePath);
                        //ロードデータを登録
                        Instance.AddClipData(key, clip);
                    }
                }
            }
        }
    }

    /// <summary>
    /// ジングルをロードするのみ<br/>
    /// 非同期用
    /// </summary>
    /// <param name="id"></param>
    static public void LoadOnlySoundJINGLE(int id)
    {
        // This uses the JINGLE_ key, which is what CallJingle looks up.
        if (CheckSingleTon() && Instance.JinglesoundList != null)
        {
            if (id < Instance.JinglesoundList.List.Length)
            {
                Scriptableobject_Base.SE data = Instance.JinglesoundList.List[id];
                if (data != null)
                {
                    string key = "JINGLE_" + data.fileName;

                    //読み込み済みをチェック
                    AudioClip clip = Instance.clipDataList.ContainsKey(key) ? Instance.clipDataList[key] : null;
                    if (clip == null)
                    {
                        //初回ロード
                        clip = GetClip(data.ResourceLoadPath, data.AssetBundleName, data.AssetBundlePath);
                        //ロードデータを登録
                        Instance.AddClipData(key, clip);
                    }
                }
            }
        }
    }

    /// <summary>
    /// ジングルをロードするのみ<br/>
    /// 非同期用
    /// </summary>
    static public void LoadOnlySoundJINGLE(string name)
    {
        // This takes the first matching jingle by name and caches it without playing.
        if (CheckSingleTon() && Instance.JinglesoundList != null)
        {
            var datas = Instance.JinglesoundList.List.Where(p => p.fileName == name);
            if (datas.Count() > 0)
            {
                Scriptableobject_Base.SE data = datas.First();
                if (data != null)
                {
                    string key = "JINGLE_" + data.fileName;

                    //読み込み済みをチェック
                    AudioClip clip = Instance.clipDataList.ContainsKey(key) ? Instance.clipDataList[key] : null;
                    if (clip == null)
                    {
                        //初回ロード
                        clip = GetClip(data.ResourceLoadPath, data.AssetBundleName, data.AssetBundlePath);
                        //ロードデータを登録
                        Instance.AddClipData(key, clip);
                    }
                }
            }
        }
    }
    #endregion

    #region 限定関数
    /// <summary>
    /// SE/BGM/ジングル共通のクリップ取得処理<br/>
    /// Assetbundleに音源がなかったらresourcesからロードするアレ
    /// </summary>
    /// <param name="path"></param>
    /// <param name="bundleName"></param>
    /// <param name="clipName"></param>
    /// <returns></returns>
    private static AudioClip GetClip(string path, string bundleName, string clipName)
    {
        //AssetBundleから取得するように変更
        //アセットバンドル内にデータが見つからなかったらResources内普通の場所から読み込む
        AudioClip ret = AB_Manager.Instance.LoadClipData(bundleName, clipName);
        // AB_Manager is tried first with the bundle name and the entry's AssetBundlePath. Only a
        // null result falls back to Resources.Load with ResourceLoadPath.
        if (ret == null)
        {
            // The as cast yields null when the asset is missing or is not an AudioClip, so the
            // method returns null if neither place has the clip.
            ret = Resources.Load(path) as AudioClip;
        }

        return ret;
    }
    #endregion
}
