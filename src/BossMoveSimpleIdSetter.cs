/*
 * Places each generated object that has a BossMoveSimple at startPos[id] and gives it angle[id] as
 * its fixed heading; id must index both arrays.
 */
using UnityEngine;

public class BossMoveSimpleIdSetter : BossMoveIdSetter
{

    [SerializeField]
    Vector3[] startPos;
    [SerializeField]
    float[] angle;

    public override void OnCreateObject(GameObject obj, int id)
    {
        BossMoveSimple obj_back = obj.GetComponent<BossMoveSimple>();
        if (obj_back != null)
        {

            obj_back.obj.SetPos(startPos[id]);
            obj_back.angle = angle[id];


        }
        base.OnCreateObject(obj, id);
    }
}
