/*
 * Plays the boss's death explosion, then fires rings of enemy bullets from the target object.
 * Bullet type, bullets per ring and ring count are picked by PlayerInfo.difficulty. Call starts
 * the sequence and sets isPlay, which stays true until the last ring and a short pause are over,
 * so callers can poll it.
 */
using UnityEngine;
using System.Collections;
using Rensaren;
using shooting;

/// <summary>
/// 爆発後攻撃
/// </summary>
public class BossExplosionAttack:MonoBehaviour
{
    /// <summary>
    /// 爆発エフェクトの番号
    /// </summary>
    private int effectID = 9000;

    /// <summary>
    /// 難易度に合っての番号
    /// </summary>
    private int[] bulletList = new int[] { 0, 0, 1, 1, 1, 2, 2 };
    /// <summary>
    /// Indexed by difficulty like bulletList; a difficulty past the last entry uses the last one,
    /// e.g. 9 reads index 6.
    /// </summary>
    private int[] bulletNumList = new int[] { 16, 16, 32, 32, 32, 32, 32 };
    private int[] shotList = new int[] { 1, 2, 1, 2, 3, 3, 3 };

    private float rotate = 5;
    /// <summary>
    /// true:爆発攻撃中
    /// </summary>
    public bool isPlay
    {
        get;
        set;
    }

    [SerializeField]
    private GameObject targetObject;
    [SerializeField]
    private Scriptableobject_Shot shotData;
    [SerializeField]
    private GameObject bulletArea;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Call(GameObject bulletArea = null)
    {
        if(bulletArea != null)
        { 
            this.bulletArea = bulletArea;
        }

        isPlay = true;
        // Without a target there is nothing to fire from, so isPlay is cleared at once and no
        // coroutine starts.
        if (targetObject == null)
        {
            isPlay = false;
            return;
        }

        StartCoroutine("IEPlayExplosionAttack");
    }

    IEnumerator IEPlayExplosionAttack()
    {
        EffectManager.Call(effectID, targetObject.transform, isBullet: false, shotParent:ObjectShot.Parent.Enemy);
        SoundManager.CallSE("BOSS_DEAD");
        yield return new WaitForSeconds(1.5f);

        // Degrees between bullets in a ring: 16 bullets give 22.5 and 32 give 11.25.
        float span = 360f / (bulletNumList[PlayerInfo.difficulty>= bulletNumList.Length? bulletNumList.Length-1: PlayerInfo.difficulty]);
        int shotCnt = 0;
        int shotMax = shotList[PlayerInfo.difficulty >= shotList.Length ? shotList.Length - 1 : PlayerInfo.difficulty];
        int bulletID = bulletList[PlayerInfo.difficulty >= bulletList.Length ? bulletList.Length - 1 : PlayerInfo.difficulty];
        float waitTime = 0.1f;

        shotCnt = 0;

        while (shotCnt < shotMax)
        {
            if (shotCnt > 0)
            {
                yield return new WaitForSeconds(waitTime);
            }

            // Each later ring is turned by rotate times its index, e.g. 0, 5 and 10 degrees for
            // three rings.
            for (float angle = 0 + (rotate * shotCnt); angle < 360; angle += span)
            {
                var shot = Singleton<ObjectPoolManager>.Instance == null
                    ? Instantiate(shotData.setData[bulletID].commons.prefab)
                    : ObjectPoolManager.GetObject(shotData.setData[bulletID].commons.prefab);
                if (shot == null)
                {
                    Debug.Log("this shotdata temp is Empty");
                    continue;
                }
                shot.SetActive(true);
                // The bullet is parented without keeping its world position and then moved to the
                // target's world position, so it starts at the target.
                shot.transform.SetParent(bulletArea.transform, false);
                
                shot.transform.position = targetObject.transform.position;
                var OS = shot.GetComponent<ObjectShot>();
                if (OS == null)
                {
                    OS = shot.AddComponent<ObjectShot>();
                }

                // The ring is turned to the target's facing: its forward point is taken into
                // bulletArea space, flattened to XY and converted to a degree angle that is added
                // to each ring angle.
                Vector3 _tmpPos = shot.transform.localPosition;
                _tmpPos.z = 0;

                //方向ベクトルの算出
                Vector3 _tmpVec = bulletArea.transform.InverseTransformPoint(targetObject.transform.position + targetObject.transform.forward);
                _tmpVec.z = 0;
                _tmpVec -= _tmpPos;
                _tmpVec = _tmpVec.normalized;
                //本体の前を向くベクトルとの角度差分
                float _tmpAngle = Mathf.Atan2(_tmpVec.y, _tmpVec.x) * 180f / Mathf.PI;
                //度数変換
                if (_tmpAngle > 180) { _tmpAngle -= 360; }
                if (_tmpAngle < -180) { _tmpAngle += 360; }

                OS.angle = Vector3.forward * (angle + _tmpAngle);
                OS.isGlobal = false;
                OS.Init(shotData.setData[bulletID], false, ObjectShot.Parent.Enemy);
            }

            shotCnt++;
        }

        yield return new WaitForSeconds(0.35f);
        isPlay = false;
    }
}
