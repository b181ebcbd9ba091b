/*
 * Fits every child camera to a fixed target aspect by placing bars above and below or left and
 * right, then enlarges child CanvasScaler reference resolutions to match the smaller view. It runs
 * once in Awake and then removes itself. The computed rect stays in a static field, where
 * CameraAspecter_LetterBox reads it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraAspecter : MonoBehaviour
{
    // インスペクター ---------------------------------
    // ↑ 外部からセットされるパラメタ ⊂２⊃

    // ↓ インスペクターに表示されるパラメタ ⊂２⊃

    // ↓ インスペクターに表示されないパラメタ ⊂２⊃

    // 変数 Valiables ---------------------------------
    private static Rect rect = Rect.zero;       // カメラ描画領域比

    // アクセサー ------------------------------
    public static Rect aspRect { get { return rect; } }

    // 定数 Const Variables ---------------------------

    // プライベート変数 Private Variables -------------

    // プロパティー------------------------------------
    private float asp { get { return ((float)Screen.width / (float)Screen.height); } }

    // モノビへイビア Monobehavior---------------------
    void Awake()
    {
        OnUpdateAspect();
        // Destroy(this) removes only the component; the static rect stays readable afterward.
        Destroy(this);
    }

    // 縦横比調整処理
    private void OnUpdateAspect()
    {
        Camera[] members = GetComponentsInChildren<Camera>(true);

        // With no child cameras the rect keeps its previous value (Rect.zero on the first run) and
        // no scaler is changed.
        if (members == null || members.Length == 0) { return; }

        // Below 1 the screen is narrower than the target: for a 16:9 target on a 4:3 screen, rate
        // = 1.333 / 1.778 = 0.75, giving y = 0.125 and height = 0.75.
        float rate = asp / Common.ASPECT.asp;

        if (rate < 1)
        {
            rect.x = 0;
            rect.y = (1f - rate) * 0.5f;
            rect.width = 1.0f;
            rect.height = rate;
        }
        else
        {
            // A wider screen inverts the ratio so it stays below 1: rate 1.25 becomes 0.8, giving
            // x = 0.1 and width = 0.8.
            rate = 1 / rate;
            rect.x = (1f - rate) * 0.5f;
            rect.y = 0f;
            rect.width = rate;
            rect.height = 1.0f;
        }

        for (int i = 0; i < members.Length; i++)
        {
            if (members[i] == null) { continue; }

            members[i].rect = rect;
        }

        CanvasScaler[] scalers = GetComponentsInChildren<CanvasScaler>(true);
        if (scalers != null && scalers.Length != 0)
        {
            for (int i = 0; i < scalers.Length; i++)
            {
                if (scalers[i] == null) { continue; }

                // Dividing by the viewport fraction enlarges the reference so UI keeps its size
                // relative to the reduced camera area; with height 0.75, a reference height of
                // 1080 becomes 1440.
                Vector2 size = scalers[i].referenceResolution;
                size.x /= rect.width;
                size.y /= rect.height;
                scalers[i].referenceResolution = size;
            }
        }
    }
}
