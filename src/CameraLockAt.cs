/*
 * Keeps a camera object turned toward a target object every frame, after other updates have moved
 * things. When no camera is assigned, it turns this GameObject instead.
 */
using UnityEngine;

public class CameraLockAt : MonoBehaviour {

    // アクセサー -------------------------------------

    // インスペクター ---------------------------------
    // ↑ 外部からセットされるパラメタ ⊂２⊃
    // カメラが追尾する標的
    [SerializeField]
    private GameObject target;
    // カメラオブジェクト
    [SerializeField]
    private GameObject thisCamera;

    // ↓ インスペクターに表示されるパラメタ ⊂２⊃

    // ↓ インスペクターに表示されないパラメタ ⊂２⊃

    // 変数 Valiables ---------------------------------

    // 定数 Const Variables ---------------------------

    // プライベート変数 Private Variables -------------

    // プロパティー------------------------------------

    // モノビへイビア Monobehavior---------------------
    private void Awake()
    {
        if (thisCamera == null)
        {
            thisCamera = this.gameObject;
        }

        if(target != null)
        {
            // Aims once on wake, so the first rendered frame already faces the target.
            thisCamera.transform.LookAt(target.transform);
        }
    }

    /// <summary>
    /// LateUpdate runs after all Update calls, so the aim uses the target's final position for the
    /// frame.
    /// </summary>
    private void LateUpdate()
    {
        if (target == null || thisCamera == null) { return; }

        thisCamera.transform.LookAt(target.transform);
    }
}
