/*
 * Draws a text field and a Play button that restart the typed animator state from time zero on
 * layer 0.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimationTest : MonoBehaviour
{

    [SerializeField]
    Animator anim;
    string anim_key = "";

    void OnGUI()
    {
        if(anim != null){
            anim_key = GUILayout.TextField(anim_key);
            if(GUILayout.Button("Play")){
                anim.Play(anim_key, 0, 0);
            }
        }
    }
}
