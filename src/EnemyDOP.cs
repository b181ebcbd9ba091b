/*
 * An enemy that fires shotParam1 straight-ahead shots spread evenly over shotParam2 seconds,
 * stopping once isEnd is set. For example, 4 shots over 2 seconds fire every 0.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyDOP : EnemyParameter
{
    public override void Shot()
    {
        StartCoroutine(IEShot());
    }

    IEnumerator IEShot()
    {
        for (int i = 0; i < param.shotParam1;i++ )
        {
            if (isEnd)
                yield break;
            
            ShotToFront();
            yield return new WaitForSeconds(param.shotParam2 / param.shotParam1);
        }
    }
}
