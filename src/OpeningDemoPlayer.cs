/*
 * Loads a prefab from Resources in the background each time the object is enabled, then
 * instantiates it under transParent. When an animator state exits, OpeningDemoPlayer_Animator
 * calls EndMovie, which destroys the instance, drops the request and invokes callBack. The res
 * field also marks whether loading has started. LoadResource only starts a request when res is
 * null, and UnloadResource sets it back to null so the next enable loads again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// OPデモ動画を再生するGameObjectを制御するクラス
/// </summary>
public class OpeningDemoPlayer : MonoBehaviour {
    [SerializeField] private string path;
    // 再生するPrefabのパス
    [SerializeField] private Transform transParent;
    // 生成された表示するPrefabの親となるTransform
    [SerializeField] private UnityEvent callBack;
    // 動画が終了したときに呼ばれるイベント

    // 起動時に生成され表示されるデモのインスタンス
    private GameObject obj= null;

    // 事前に読み込む対象のリソース
    private ResourceRequest res = null;

    /// <summary>
    /// 必要なリソースを読み込んでおく処理
    /// </summary>
    public void LoadResource()
    {
        // This guard stops a second request while one is already held.
        if(res == null)
        {
            res = Resources.LoadAsync<GameObject>(path);
        }
    }

    /// <summary>
    /// 保持していたリソースを破棄する処理
    /// </summary>
    public void UnloadResource()
    {
        if(res != null)
        {
            res = null;
        }
    }

    private void OnEnable()
    {
        LoadResource();
        StartCoroutine(IEPlay());
    }
    private void OnDisable()
    {
        // Disabling stops the coroutine, so a load still in progress is not instantiated until the
        // object is enabled again.
        StopAllCoroutines();
    }

    private IEnumerator IEPlay()
    {
        while (res == null)
        {
            yield return 0;
        }
        // Yielding the ResourceRequest suspends the coroutine until the background load finishes.
        yield return res;
        // A demo made before the player was turned off and on again is kept, not made twice.
        if (res.isDone && obj == null)
        {
            // 指定したリソースをゲームオブジェクトとして生成する
            obj = Instantiate(res.asset) as GameObject;
            obj.transform.SetParent(transParent);
            // SetParent keeps the world position by default, so local position, scale and rotation
            // are reset afterwards to place the demo at the parent's origin.
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.transform.localEulerAngles = Vector3.zero;
        }
    }

    /// <summary>
    /// Animatorで動画の再生が終わったと判断した場合の処理
    /// 再生の停止とリソースの解放を行っておく必要がある。
    /// </summary>
    public void EndMovie()
    {
        // 再生されているリソースを削除
        if(obj != null)
        {
            Destroy(obj);
        }

        // Clearing res lets the next OnEnable start a fresh load instead of reusing this request.
        UnloadResource();

        // イベントを発行する
        if(callBack != null)
        {
            callBack.Invoke();
        }
    }
}
