/*
 * Casts a ray from this object's position along its forward axis, up to length, returning either
 * every hit or only the first. The cached transform and Ray are built on the first call by either
 * method.
 */
using UnityEngine;

/// <summary>
/// 自身の前方へ飛ばすレイキャスト
/// </summary>
public class Raycaster : MonoBehaviour
{
    /// <summary> 射程距離 </summary>
    public float length = float.MaxValue;

    /// <summary>
    /// While this is true, the cache has not been built yet.
    /// </summary>
    bool isInit = true;
    Transform trans;
    Ray ray;

    /// <summary> キャッシュ初期化 </summary>
    void Init()
    {
        trans = transform;
        ray = new Ray();

        isInit = false;
    }

    int i;


    /// <summary> 全ヒットレイキャスト </summary>
    /// <returns></returns>
    public RaycastHit[] RaycastAll()
    {
        if (isInit)
        {
            Init();
        }

        // Origin and direction are refreshed on every call, so the ray follows the object's
        // current pose.
        ray.origin = trans.position;
        ray.direction = trans.forward;

        return Physics.RaycastAll(ray, length);
    }

    /// <summary> レイキャスト </summary>
    /// <param name="hit">判定結果</param>
    /// <returns>判定結果</returns>
    public bool Raycast(out RaycastHit hit)
    {
        if (isInit)
        {
            Init();
        }

        ray.origin = trans.position;
        ray.direction = trans.forward;

        return Physics.Raycast(ray, out hit, length);
    }

}
