using UnityEngine;

/// <summary>
/// ボスアニメーション再生スクリプト
/// </summary>
[RequireComponent(typeof(Animator))]
public class BossAnimation : MonoBehaviour
{
    /// <summary>
    /// アニメーターコンポーネント
    /// </summary>
    private Animator animationController;

    /// <summary>
    /// アニメーション名
    /// </summary>
    public string animationName = "";

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        animationController = GetComponent<Animator>();
    }

    /// <summary>
    /// アニメーション再生
    /// </summary>
    public void Play()
    {
        // The "direction" parameter is the Animator's speed multiplier; 1 plays forward from
        // normalized time 0.
        animationController.SetFloat("direction", 1f);
        animationController.Play(animationName, 0, 0);
    }

    /// <summary>
    /// アニメーション逆再生
    /// </summary>
    public void ReversePlay()
    {
        // With -1 playback starts at the clip end (time 1) and runs back to the start.
        animationController.SetFloat("direction", -1f);
        animationController.Play(animationName, 0, 1f);
    }
}
