using UnityEngine;

/// <summary>
/// ボス専用のMove処理を引き継ぐ
/// </summary>
public class BossMove2DIdSetter : BossMoveIdSetter
{
    /// <summary>
    /// 移動後の位置
    /// </summary>
    [SerializeField]
    private Vector3[] tgtPos;
    
    /// <summary>
    /// 移動後の位置を設定
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    override public void OnCreateObject(GameObject obj, int id)
    {

        // tgtPos must have an entry for every id the generator creates.
        var bm = obj.GetComponent<BossMove2D>();
        if (bm != null)
            bm.SetMoveTo(tgtPos[id]);

        base.OnCreateObject(obj, id);
    }
}
