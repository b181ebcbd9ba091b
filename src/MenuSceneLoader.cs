using UnityEngine;

/// <summary>
/// Spawns the menu prefab when this object wakes.
/// </summary>
public class MenuSceneLoader : MonoBehaviour
{
    // インスペクター ---------------------------------
    // ↑ 外部からセットされるパラメタ ⊂２⊃

    // ↓ インスペクターに表示されるパラメタ ⊂２⊃
    public GameObject menuUI;

    // ↓ インスペクターに表示されないパラメタ ⊂２⊃

    // 変数 Valiables ---------------------------------

    // 定数 Const Variables ---------------------------

    // プライベート変数 Private Variables -------------
    private GameObject m_Go;

    // モノビへイビア Monobehavior---------------------
    private void Awake()
    {
        // m_Go is never set before Awake, so every copy of this component creates its own menu.
        if (m_Go == null)
        {
            m_Go = Instantiate(menuUI);
        }
    }
}
