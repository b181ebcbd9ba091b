/*
 * Plays a boss effect by id through EffectManager.CallWithBoss at the assigned target's transform,
 * or at this object's own transform when no target is set, passing the serialized upper value.
 */
using UnityEngine;

/// <summary>
/// ボスエフェクト呼び出し
/// </summary>
public class BossAnimCall : MonoBehaviour
{
    /// <summary>
    /// ターゲット
    /// </summary>
    [SerializeField]
    private GameObject target;
    [SerializeField]
    private float upper;

    /// <summary>
    /// ボスエフェクト呼び出し
    /// </summary>
    public void BossAnimCall_Effect(int id)
    {
        if (target != null)
        {
            EffectManager.CallWithBoss(id, target.transform, upper, true);
        }
        else
        { 
            EffectManager.CallWithBoss(id, transform, upper, true);
        }
    }
}
