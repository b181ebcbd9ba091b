/*
 * While playing, moves the object by the fixed local offset pos every frame, so its speed depends
 * on frame rate. Start and stop switch this on and off; a nonzero number also disables or
 * re-enables the assigned Animator.
 */
using UnityEngine;

/// <summary>
/// 強制位置変更クラス
/// </summary>
public class BossForcePosition : MonoBehaviour
{
    [SerializeField]
    private Vector3 pos;
    [SerializeField]
    private bool isPlay;
    [SerializeField]
    private Animator anim;

    void Update()
    {
        if (isPlay)
        {
            gameObject.transform.localPosition += pos;
        }
    }

    /// <summary>
    /// 強制位置変更開始
    /// </summary>
    public void ForcePostionPlay(int number)
    {
        if (number != 0 && anim != null)
        {
            anim.enabled = false;
        }
        isPlay = true;
    }

    /// <summary>
    /// 強制位置変更停止
    /// </summary>
    public void ForcePostionStop(int number)
    {
        if (number != 0 && anim != null)
        {
            anim.enabled = true;
        }
        isPlay = false;
    }
}
