/*
 * Each frame places this object at offset along an iTweenPath's nodes in world space, using
 * iTween's path sampling, and turns it to look at the point rotateRate further along.
 */
using UnityEngine;

[ExecuteInEditMode]
public class iTweenOffset : MonoBehaviour
{
    #region パス設定
    [SerializeField]
    iTweenPath path;
    #endregion

    const float rotateRate = 0.005f;

    [Range(0, 1)]
    public float offset;

    Transform trans;

    void Update ()
    {
        if (path == null || path.nodes == null || path.nodes.Count <= 0) return;
        if (trans == null) trans = transform;
        var percent = Mathf.Clamp(offset, 0f, 1f);
        var lookPercent = Mathf.Clamp(offset + rotateRate, 0f, 1f);
        var nodes = path.nodes.ToArray();
        trans.position = iTween.PointOnPath(nodes, percent);
        trans.LookAt(iTween.PointOnPath(nodes,lookPercent));
    }
}
