/*
 * Picks which path the LTweenOffset follows from pathId, calling SetPath only when the chosen
 * index changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LTweenOffsetMultible : MonoBehaviour
{
    [SerializeField]
    LTweenOffset tween;
    [SerializeField]
    iTweenPath[] paths;

    public float pathId;
    int currentId = -1;

    void Update ()
    {
        // Rounds to nearest, e.g. 1.4 gives 1 and 1.5 gives 2; indexes outside paths are ignored.
        var nextId = Mathf.FloorToInt(pathId + 0.5f);
        if (nextId != currentId && nextId >= 0 && nextId < paths.Length)
        {
            tween.SetPath(paths[nextId]);
            currentId = nextId;
        }
    }
}
