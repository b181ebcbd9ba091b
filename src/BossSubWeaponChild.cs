/*
 * Passes every shot hit, whether given as SHOT data or raw power, to the assigned parent
 * character, which takes the damage.
 */
using UnityEngine;

public class BossSubWeaponChild : ObjectCharacter
{
    [SerializeField] ObjectCharacter parent;

    public override void HitShot(shooting.SHOT shot, ObjectShot.Parent shotType)
    {
        parent.HitShot(shot, shotType);
    }

    public override void HitShot(float power, ObjectShot.Parent shotType)
    {
        parent.HitShot(power, shotType);
    }

}
