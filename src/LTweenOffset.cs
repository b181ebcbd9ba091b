/*
 * Moves and turns this object along a spline built from an iTweenPath's nodes, at a 0 to 1 offset.
 * Reset turns the nodes into an LTSpline, which OnEnable, SetPath and Update (while none exists)
 * rebuild. LateUpdate then sets the position at the offset and aims forward at a point
 * rotateDistance further along. GetTransValue does the same sampling for any offset without moving
 * the object, and the path's isLocal flag picks local or world space.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LTweenOffset : MonoBehaviour
{
    /// <summary>
    /// Reads and writes local or world position according to isLocal, caching the transform on
    /// first use.
    /// </summary>
    Vector3 position
    {
        get
        {
            if (trans == null) trans = transform;
            return isLocal ? trans.localPosition : trans.position;
        }
        set
        {
            if (trans == null) trans = transform;
            if (isLocal) trans.localPosition = value;
            else trans.position = value;
        }
    }

    bool isEmptyNode
    {
        get { return path == null || path.nodes == null || !(path.nodes.Count > 0); }
    }

    public float distance
    {
        get
        {
            // Spline length, or 0 before a spline has been built.
            return lts != null ? lts.distance : 0;
        }
    }

    [Range(0, 1)]
    public float offset;

    #region パス設定
    [SerializeField]
    iTweenPath path;
    [Range(0.001f, 0.1f)]
    public float rotateDistance = 0.001f;
    #endregion

    Transform trans;

    public bool isLocal { get { return path.isLocal; } }

    void OnEnable()
    {
        Reset();
    }

    void Update()
    {
        if (isEmptyNode) return;
        if (lts == null)
        {
            Reset();
            if (lts == null)
            {
                Debug.LogError("曲線パスの生成ができません!");
                return;
            }
        }
    }

    void LateUpdate ()
    {
        if (isEmptyNode || lts == null) return;
        if (trans == null) trans = transform;
        var currentOffset = Mathf.Clamp(offset, 0f, 1f);
        position = lts.point(currentOffset);

        // At the end of the curve there is no point ahead, so the facing is left as it was.
        if (offset < 1)
        {
            var nextOffset = Mathf.Clamp(offset + rotateDistance, 0f, 1f);
            // In local mode the local-space step is turned into a world direction through the
            // path's transform before it is assigned to forward.
            if (isLocal) trans.forward = path.transform.TransformVector((lts.point(nextOffset) - position).normalized);
            else trans.forward = (lts.point(nextOffset) - position).normalized;
        }
    }

    public void GetTransValue(float offset, out Vector3 pos, out Vector3 forward)
    {
        if (isEmptyNode || lts == null)
        {
            // Without a spline, the object's current world position and facing are returned.
            pos = transform.position;
            forward = transform.forward;
            return;
        }
        if (trans == null) trans = transform;
        var currentOffset = Mathf.Clamp(offset, 0f, 1f);
        pos = lts.point(currentOffset);

        if (offset < 1)
        {
            var nextOffset = Mathf.Clamp(currentOffset + rotateDistance, 0f, 1f);
            if (isLocal) forward = path.transform.TransformVector((lts.point(nextOffset) - pos).normalized);
            else forward = (lts.point(nextOffset) - pos).normalized;
        }
        else
        {
            // At offset 1 the heading comes from the last stretch instead, e.g. with
            // rotateDistance 0.001 it runs from point(0.999) to point(1).
            currentOffset = 1 - rotateDistance;
            var nextOffset = 1;
            if (isLocal) forward = path.transform.TransformVector((lts.point(nextOffset) - lts.point(currentOffset)).normalized);
            else forward = (lts.point(nextOffset) - lts.point(currentOffset)).normalized;
        }
    }

    LTSpline lts;

    public void SetPath(iTweenPath value)
    {
        if (value == null) return;
        path = value;
        Reset();
    }

    public void Reset()
    {
        if (isEmptyNode) return;
        var node = path.nodes.ToArray();
        // The first and last nodes are repeated as end control points, e.g. nodes A,B,C become
        // A,A,B,C,C.
        var addNode = new Vector3[node.Length + 2];
        addNode[0] = node[0];
        addNode[addNode.Length - 1] = node[node.Length - 1];
        for (int i = 0; i < node.Length; i++) addNode[i + 1] = node[i];
        // If construction throws, lts is cleared; Update retries and logs while it is null.
        try
        {
            lts = new LTSpline(addNode);
        }
        catch
        {
            lts = null;
        }
    }
}
