/*
 * Plays a directional move animation chosen by the difference between the object's current z angle
 * and the rotTo target of the BossMove2D component.
 */
using UnityEngine;

/// <summary>
/// Boss の移動がMove2D制御で行われる場合、
/// 移動方向に対応したアニメーションを流す。
/// 
/// 移動制御アニメーション命令は 前後左右の４方向
/// </summary>
public class BossMoveAnimation : MonoBehaviour
{
    #region [1] シリアライズフィールド
    /// <summary> アニメステートに対する移動状態を制御するコンポーネント </summary>
    [SerializeField] private BossAnimator animator = null;

    /// <summary> 移動情報を保持するコンポーネント </summary>
    [SerializeField] private BossMove2D move = null;

    /// <summary>移動方向=前向き 方向のアニメ名</summary>
    [SerializeField] public string fowerdAnim = "1";
    /// <summary>移動方向=後向き 方向のアニメ名</summary>
    [SerializeField] public string backAnim = "2";
    /// <summary>移動方向=左向き 方向のアニメ名</summary>
    [SerializeField] public string leftAnim = "3";
    /// <summary>移動方向=右向き 方向のアニメ名</summary>
    [SerializeField] public string rightAnim = "4";
    #endregion

    #region [2] 読取専用プロパティ
    /// <summary> 親コンポーネント</summary>
    private ObjectBase _obj = null;
    /// <summary> 親コンポーネント </summary>
    private ObjectBase obj
        => null != this._obj ? this._obj : this._obj = this.GetComponent<ObjectBase>();
    #endregion

    #region [3] Publicメソッド
    /// <summary>
    /// アニメーションを変える
    /// </summary>
    public void ChangeMoveAnim()
    {
        if (animator == null || move == null)
        {
            return;
        }
        
        var d = Mathf.DeltaAngle(this.obj.angle.z, this.move.rotTo);
        var l = Mathf.Abs(d);

        // The cutoffs are 22.5 and 157.5 degrees. Under 22.5 plays forward; up to 157.5 plays
        // right for a positive difference and left for a negative one; beyond that plays back. For
        // example, current 0 and target 90 give +90, which plays the right animation.
        if (l < 180f / 8f)
        {
            // 直進の場合は前向きで
            animator.AnimatorAnim(0, fowerdAnim);
            return;
        }
        if (l <= 180f-(180f/8f))
        {
            if (d > 0)
            {
                animator.AnimatorAnim(0, rightAnim);
            }
            else
            {
                animator.AnimatorAnim(0, leftAnim);
            }
        }
        else
        {
            animator.AnimatorAnim(0, backAnim);
            return;
        }
    }
    #endregion
}
