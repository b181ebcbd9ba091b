/*
 * Each frame, moves every effect transform from its previous world position toward its starting
 * local offset on this object, so the effects trail the object's motion.
 */
using UnityEngine;

public class SparvieroEffect : MonoBehaviour
{
    [SerializeField]
    Transform[] effects;

    [SerializeField]
    float speed = 1;


    Vector3[] lastPosition;
    Vector3[] basePosition;

    void Awake()
    {
        basePosition = new Vector3[effects.Length]; 
        lastPosition = new Vector3[effects.Length];

        for (int i = 0; i < effects.Length; i++)
        {
            basePosition[i] = effects[i].localPosition;
            lastPosition[i] = effects[i].position;
        }
    }
    void Update()
    {
        for (int i = 0; i < effects.Length; i++)
        {
            // Slerp clamps speed to 0..1 and it is not scaled by frame time: 1 snaps to the rest
            // point, 0.5 closes roughly half the gap each frame.
            effects[i].position = Vector3.Slerp(lastPosition[i], this.transform.TransformPoint(basePosition[i]), speed);
            lastPosition[i] = effects[i].position;
        }
    }
}
