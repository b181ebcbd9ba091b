/*
 * Each frame, this turns the UI element about Z to match player 1's Z angle, and does nothing
 * while player 1 is absent.
 */
using UnityEngine;

public class PlayerRotView : MonoBehaviour
{
    /// <summary> 向きを決定する対象 </summary>
    RectTransform rect;

    /// <summary> 毎フレーム更新 </summary>
	void Update()
    {
        if (!ObjectPlayer<Player1>.instance) return;
        if(!rect) rect = (RectTransform)transform;
        rect.localEulerAngles = Vector3.forward * ObjectPlayer<Player1>.instance.angle.z;
    }
}
