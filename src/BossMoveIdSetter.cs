/*
 * Gives each generated object that has a BossIndependentWeapon the serialized parent boss and
 * starts its animator; enabling this component also enables the linked ObjectGenerator.
 */
using UnityEngine;

public class BossMoveIdSetter : ObjectGeneratorIdGetter
{
    [SerializeField]
    protected BossParameterBase parentBoss;
    [SerializeField]
    protected ObjectGenerator generator;

    protected void OnEnable()
    {
        generator.enabled = true;
    }

    public override void OnCreateObject(GameObject obj, int id)
    {
        BossIndependentWeapon obj_iw = obj.GetComponent<BossIndependentWeapon>();
        if (obj_iw != null)
        {
            obj_iw.SetParentBoss(parentBoss);
            obj_iw.IwAnimatorStart();
        }
    }
}
