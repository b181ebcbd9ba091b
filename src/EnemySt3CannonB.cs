/*
 * Turns this cannon to face the targeted player every frame. On Shot it fires three bursts of
 * shotNum shots, each burst spread over two seconds and followed by a pause of shotInterval
 * seconds, with all three values set in the inspector.
 */
using UnityEngine;
using System.Collections;
using shooting;

public class EnemySt3CannonB : StageEnemyParameter 
{	
    #region 変数
    [SerializeField] int		shotID;		//＠追加を抜けているので、直接この値を設定することで変数として出来るように設定しました
    [SerializeField] int		shotNum;	//＠追加を抜けているので、直接この値を設定することで変数として出来るように設定しました
    [SerializeField] float		shotInterval;	//＠追加を抜けているので、直接この値を設定することで変数として出来るように設定しました
    #endregion 変数

    #region 関数
    /// <summary>
    /// Update this instance.
    /// </summary>
    protected void Update()
    {
        Transform target		= EnemyParameter.GetTargetPlayerTransform();
        // The z angle is 360 minus the Atan2 angle, so a target straight to the right gives 360.
        if (target != null)
        {
            //プレイヤーの局所位置を取得している
            Vector3 p1				= target.transform.localPosition;
            //相互参照を取得する事によって、関連付けられる基準となるポイントが取得できる
            Vector3 p2				= target.transform.parent.InverseTransformPoint(this.transform.position);

            //ベクトルを求めている
            float angle				= Mathf.Atan2(p1.y - p2.y, p1.x - p2.x) * Mathf.Rad2Deg;
            //前面を背にするためにエネミーロジック側で回転方向を調整している
            float rot				= 360f - angle;

            //算出したラジアンに回転させる
            this.transform.localEulerAngles	= new Vector3(0, 0, rot);
        }
    }

    /// <summary>
    /// 砲撃
    /// </summary>
    public override void Shot()
    {
        StartCoroutine(IEShot());
    }

    /// <summary>
    /// 砲撃
    /// </summary>
    public IEnumerator IEShot()
    {
        for (int k = 0; k < 3; k++)
        {
            for (int i = 0; i < shotNum; i++)
            {
                ShotToPlayer();
                // Gaps are 2 / shotNum seconds, so four shots fire 0.5 s apart; with shotNum 0 the
                // inner loop is skipped and only the pauses run.
                yield return new WaitForSeconds(1.0f*2 / shotNum);
            }
            yield return new WaitForSeconds(shotInterval);
        }
    }
    #endregion 関数
}
