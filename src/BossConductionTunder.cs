/*
 * Runs a timed chain effect across the boss's sub-weapon parts each time the component is enabled.
 * It walks the parts in array order, flashes effectA on each surviving part, and stretches the
 * conduction laser between consecutive survivors. It then aims the main laser from the last
 * survivor toward the target player and fires it. A part counts as gone when it has exploded, is
 * inactive or is attack-locked. The sequence ends by disabling the component, whose OnDisable
 * stops its coroutines, so enabling it again restarts from the first part.
 */
using UnityEngine;
using System.Collections;
using shooting;

/// <summary>
/// 接続部分のエフェクト処理
/// 接続部分を更新後に処理進行(OnEnableタイミング処理)
/// </summary>
public class BossConductionTunder : MonoBehaviour
{
    /// <summary>
    /// 処理を進める間隔
    /// </summary>
    [SerializeField]
    private float wait = 0.5f;

    [SerializeField]
    private ParticleSystem effectA;
    [SerializeField]
    private ParticleSystem effectB;
    [SerializeField]
    private Transform laserConduction;
    [SerializeField]
    private Transform laserMain;

    [SerializeField]
    private BossParameterBase boss;

    /// <summary>
    /// Fetched once from the conduction laser's children, inactive ones included; its length is
    /// kept equal to the laser's y scale.
    /// </summary>
    private Raycaster ray;

    /// <summary>
    /// 本体に繋がっていない本体以外爆破していないバランス部位
    /// </summary>
    private int idFrom = -1;
    /// <summary>
    /// 本体以外爆破していないバランス部位
    /// </summary>
    private int idTo = -1;

    private void OnEnable()
    {
        if (boss == null)
        {
            return;
        }

        // With no sub-weapons, or with every part already gone, nothing starts, but the component
        // stays enabled, so the next attempt needs a disable and re-enable.
        bool isPlay = true;
        for (int i = 0; i < boss.get_subWeapon.Length; i++)
        {
            if (IsExplosion(i) == false)
            {
                isPlay = false;
                break;
            }
        }
        if (isPlay == true)
        { 
            return;
        }

        if (ray == null)
        {
            ray = laserConduction.GetComponentInChildren<Raycaster>(true);
        }
        StartCoroutine(IEPlay());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator IEPlay()
    {
        idFrom = -1;
        SoundManager.CallSE("ST6_BIT_SUNDER");
        while (true)
        {
            bool isEnd = false;
            // Scans forward from the part after the last one reached for the next survivor; e.g.
            // with idFrom 1 and part 2 gone, idTo ends at 3.
            idTo = idFrom + 1;
            while (idTo < boss.get_subWeapon.Length)
            {
                if (IsExplosion(idTo)==false)
                {
                    isEnd = true;
                    break;
                }
                idTo++;
            }

            // No survivor remains past idFrom, so the chain waits one more interval and moves on
            // to the finale.
            if (isEnd == false)
            {
                yield return new WaitForSeconds(wait);
                break;
            }

            effectA.transform.position = boss.get_subWeapon[idTo].transform.position;
            effectA.Emit(1);
            yield return new WaitForSeconds(wait);

            // If the part was lost during the wait, idFrom is kept, so the next scan starts just
            // after it again and skips the lost part.
            if (IsExplosion(idTo) == false)
            {
                // The first survivor only gets the flash; each later one is joined to the previous
                // survivor, provided that part still stands.
                if (idFrom >= 0 && IsExplosion(idFrom) == false)
                {
                    laserConduction.localPosition = boss.get_subWeapon[idFrom].transform.localPosition;
                    Vector3 conductionAngles = laserConduction.localEulerAngles;
                    // Angle and distance come from local positions, matching the localPosition the
                    // laser is placed at.
                    conductionAngles.z = ObjectBase.GetTargetAngle(boss.get_subWeapon[idFrom].transform.localPosition, boss.get_subWeapon[idTo].transform.localPosition);
                    laserConduction.localEulerAngles = conductionAngles;
                    Vector3 conductionScale = laserConduction.localScale;
                    conductionScale.y = Vector3.Distance(boss.get_subWeapon[idFrom].transform.localPosition, boss.get_subWeapon[idTo].transform.localPosition);
                    laserConduction.localScale = conductionScale;
                    if (ray != null)
                    {
                        ray.length = conductionScale.y;
                    }

                    StartCoroutine(IELaserConduction());
                }

                idFrom = idTo;
            }

        }


        // 終了
        // With no part reached, or the last one gone during the wait, the sequence ends here.
        if (idFrom < 0 || IsExplosion(idFrom) == true)
        {
            this.enabled = false;
            yield break;
        }

        effectB.transform.position = boss.get_subWeapon[idFrom].transform.position;
        effectB.Play(true);

        laserMain.transform.localPosition = boss.get_subWeapon[idFrom].transform.localPosition;
        Vector3 mainAngles = laserMain.localEulerAngles;
        // Without a target player, the main laser keeps its previous z angle.
        if (EnemyParameter.GetTargetPlayerTransform() != null)
        {
            mainAngles.z = ObjectBase.GetTargetAngle(boss.get_subWeapon[idFrom].transform.localPosition, EnemyParameter.GetTargetPlayerTransform().localPosition);
        }
        laserMain.localEulerAngles = mainAngles;

        yield return new WaitForSeconds(wait);
        // If the last part is destroyed while the laser is being aimed, the shot is cancelled.
        if (IsExplosion(idFrom) == true)
        {
            this.enabled = false;
            yield break;
        }
        SoundManager.CallSE("BOSS_EXPL");
        laserMain.gameObject.SetActive(true);

        yield return new WaitForSeconds(wait);
        laserMain.gameObject.SetActive(false);

        this.enabled = false;

    }

    /// <summary>
    /// Shows the conduction laser for one interval, running alongside IEPlay, which continues after
    /// its own wait.
    /// </summary>
    IEnumerator IELaserConduction()
    {
        laserConduction.gameObject.SetActive(true);
        yield return new WaitForSeconds(wait);
        laserConduction.gameObject.SetActive(false);
    }

    private bool IsExplosion(int id)
    { 
        return boss.get_subWeapon[id].isExplosion||(boss.get_subWeapon[id].gameObject.activeSelf==false)||(boss.get_subWeapon[id].isLockAttack==true);
    }
}
