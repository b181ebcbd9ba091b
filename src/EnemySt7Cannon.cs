/*
 * A map cannon whose OnPlay passes its shotID to its child and starts the child's firing sequence,
 * without running the base OnPlay.
 */
using UnityEngine;

using Rensaren;
using Stage;

public class EnemySt7Cannon : EnemyParameterMap
{
    [SerializeField]
    EnemySt7CannonChild child;

    protected override void OnPlay()
    {
        child.shotID = shotID;
        child.Shot();
    }
}
