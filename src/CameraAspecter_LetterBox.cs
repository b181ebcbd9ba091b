/*
 * Sizes and shows four bar RectTransforms so they cover the screen area outside the camera rect
 * that CameraAspecter computed, and hides the bars on any axis with no offset. It reads that
 * static rect in Start, so it depends on CameraAspecter having already set it in Awake. It runs
 * once and then removes itself; all five serialized references must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraAspecter_LetterBox : MonoBehaviour {


    // アクセサー -------------------------------------

    // インスペクター ---------------------------------
    //↑ 外部からセットされるパラメタ ⊂２⊃
    [SerializeField]
    private RectTransform rtTop;        // 上
    [SerializeField]
    private RectTransform rtBottom;     // 下
    [SerializeField]
    private RectTransform rtLeft;       // 左
    [SerializeField]
    private RectTransform rtRight;      // 右

    /// <summary>
    /// Its reference resolution gives the canvas units used for the bar sizes.
    /// </summary>
    [SerializeField]
    private CanvasScaler scaler;        // 参照用Canvasのキャンバススケーラー

    // ↓ インスペクターに表示されるパラメタ ⊂２⊃

    // ↓ インスペクターに表示されないパラメタ ⊂２⊃

    // 変数 Valiables ---------------------------------

    // 定数 Const Variables ---------------------------

    // プライベート変数 Private Variables -------------

    // プロパティー------------------------------------

    // モノビへイビア Monobehavior---------------------
    void Start()
    {
        OnUpdateLetterBox();
        Destroy(this);
    }

    // レターボックス調整処理
    private void OnUpdateLetterBox()
    {
        if (CameraAspecter.aspRect.x > 0)
        {
            // aspRect.x is the screen fraction on each side, so multiplying it by the reference
            // width gives each side bar's width; for example, x = 0.1 with a reference width of
            // 1920 gives 192.
            float width = scaler.referenceResolution.x * CameraAspecter.aspRect.x;
            rtLeft.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            rtRight.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            rtLeft.gameObject.SetActive(true);
            rtRight.gameObject.SetActive(true);
        }
        else
        {
            // Bars are also hidden while the rect is still Rect.zero, which is the case when
            // CameraAspecter never set it.
            rtLeft.gameObject.SetActive(false);
            rtRight.gameObject.SetActive(false);
        }

        if (CameraAspecter.aspRect.y > 0)
        {
            // aspRect.y is the fraction above and below; for example, y = 0.125 with a reference
            // height of 1080 gives bars 135 units tall.
            float height = scaler.referenceResolution.y * CameraAspecter.aspRect.y;
            rtTop.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            rtBottom.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            rtTop.gameObject.SetActive(true);
            rtBottom.gameObject.SetActive(true);
        }
        else
        {
            rtTop.gameObject.SetActive(false);
            rtBottom.gameObject.SetActive(false);
        }
    }
}
