/*
 * Each call to the base Shot overload first plays the "OnShot" state on this object's Animator,
 * cached in OnInit, when one exists; the base class does the firing.
 */
using UnityEngine;

/// <summary>
/// ステージ戦ST3の対空艦銃(連射)。
/// </summary>
public class EnemySt3CannonA : StageEnemyParameter
{
    #region 変数
    Animator		onShotAnimator;
    #endregion 変数

    #region 関数
    /// <summary>
    /// 初期化
    /// </summary>
    protected override void OnInit()
    {
        onShotAnimator		= GetComponent<Animator> ();
    }
	
    public override void Shot(int shotNum, float duration, shooting.SHOT shotData)
    {
        if (onShotAnimator != null)
        {
            onShotAnimator.Play ("OnShot");
        }

        base.Shot(shotNum, duration, shotData);
    }
    #endregion 関数
}
