using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Canvas 上で描かれるオブジェクトを 3D マウスで取得したい際に使う
/// </summary>
public class UIInputPosition : MonoBehaviour
{
    protected Canvas canvas;

    /// <summary>
    /// Assumes a parent Canvas exists; the conversions throw when canvas is null.
    /// </summary>
    protected virtual void Start()
    {
        //自分より親の Canvas を取得
        canvas = GetComponentInParent<Canvas>();
    }

    /// <summary>
    /// 3D 位置を Canvas の座標系に変換して返す
    /// </summary>
    public Vector2 WorldToCanvasPosition(Vector3 pos)
    {
        Vector2 res;

        switch (canvas.renderMode)
        {
            case RenderMode.ScreenSpaceOverlay:
                // Overlay returns raw screen pixels, not canvas local coordinates.
                res = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, pos);
                break;
            case RenderMode.ScreenSpaceCamera:
            case RenderMode.WorldSpace:
                // カメラ => スクリーン変換
                pos = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, pos);
                // The canvas RectTransform turns screen pixels into canvas-local units relative to
                // its pivot.
                RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)canvas.transform, pos, canvas.worldCamera, out res);
                break;
            default:
                return Vector2.zero;
        }

        return res;
    }

    /// <summary> スクリーン座標 X, Y を Canvas の座標系に変換する </summary>
    /// <param name="posScreen"></param>
    /// <returns></returns>
    public Vector2 ScreenToCanvasPosition(Vector2 posScreen)
    {
        // The world point is taken on the camera's near plane, so a perspective camera too maps
        // it back to the same screen point; worldCamera must be set even for an overlay canvas.
        return WorldToCanvasPosition(canvas.worldCamera.ScreenToWorldPoint(new Vector3(posScreen.x, posScreen.y, canvas.worldCamera.nearClipPlane)));
    }
}
