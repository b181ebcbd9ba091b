/*
 * Spreads generated circling objects evenly by start angle. With createCount 4, ids 0 to 3 start
 * at 0, 90, 180 and 270 degrees.
 */
using UnityEngine;

/// <summary>
/// Boss用のサークル
/// </summary>
public class BossMoveCircleIdSetter :BossMoveIdSetter
{
    /// <summary>
    /// 生成数に応じて開始角度を設定
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    override public void OnCreateObject(GameObject obj, int id)
    {
        //配置先は弾にではなくGeneratorを基準としているため、動きにも同様の配置調整
        var bmc = obj.GetComponent<BossMoveCircle>();
        if (bmc != null && generator != null)
        {
            // A count of zero or less would divide by zero, so every object then starts at 0.
            if (generator.createCount <= 0)
            {
                bmc.startAngle = 0;
            }
            else
            {
                bmc.startAngle = (360f / (generator.createCount)) * id;
            }
        }
        base.OnCreateObject(obj, id);
    }
}
