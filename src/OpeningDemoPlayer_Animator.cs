/*
 * When the animator state exits, finds the nearest OpeningDemoPlayer on the animator's object or
 * its parents and ends the demo; nothing happens if none is found.
 */
using UnityEngine;

/// <summary>
/// OpeningDemoの内容が完了したことを知らせる機能を持つ
/// </summary>
public class OpeningDemoPlayer_Animator : StateMachineBehaviour
{
    public override void OnStateExit(
        Animator animator,
        AnimatorStateInfo stateInfo,
        int layerIndex)
    {
        OpeningDemoPlayer controll
            = animator.GetComponentInParent<OpeningDemoPlayer>();

        if(controll != null)
        {
            controll.EndMovie();
        }
    }
}
