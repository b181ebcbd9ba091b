/*
 * Shows a Play button that plays the inspector-assigned AudioSource when one is set.
 */
using UnityEngine;

public class SoundTest : MonoBehaviour
{
    //インスペクタからセット
    public AudioSource source;

    void OnGUI()
    {
        if (GUILayout.Button("Play"))
        {
            if (source != null) {
                source.Play();
            }

        }
    }
}
