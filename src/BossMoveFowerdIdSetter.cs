/*
 * When the generator creates an object, places it posY[id] units along the boss's forward vector
 * and sets its z angle to the boss's plus angle[id]; an id outside either array skips that step
 * before the base setup runs.
 */
using UnityEngine;

/// <summary>
/// ボスの前方に生成するオブジェクトはこちらで生成する
/// </summary>
public class BossMoveFowerdIdSetter : BossMoveIdSetter
{

    [SerializeField]
    float[] posY;
    [SerializeField]
    float[] angle;

    public override void OnCreateObject(GameObject obj, int id)
    {
        ObjectBase obj_b = obj.GetComponent<ObjectBase>();
        if (obj_b != null)
        {
            if (id >= 0 && id < posY.Length)
            {
                obj_b.SetPos(parentBoss.pos + (parentBoss.forward * posY[id]));
            }
            if (id >= 0 && id < angle.Length)
            {
                obj_b.angle = Vector3.forward * (parentBoss.angle.z + angle[id]);
            }

        }
        base.OnCreateObject(obj, id);
    }
}
