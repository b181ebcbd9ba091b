/*
 * Hides its own GameObject in LateUpdate once the assigned boss reports get_isExplosion true; with
 * no boss assigned it does nothing.
 */
using UnityEngine;

/// <summary>
/// 爆発のエフェクトの非表示依存処理
/// </summary>
public class BossExplosionDisable : MonoBehaviour {

    [SerializeField]
    private BossParameterBase boss;

    // 本体以外にぶっ壊されセイフティロックがかかった場合非表示にするための処理
    void LateUpdate()
    {
        if (boss == null)
        {
            return;
        }

        if (boss.get_isExplosion == true)
        {
            this.gameObject.SetActive(false);
        }
    }
}
