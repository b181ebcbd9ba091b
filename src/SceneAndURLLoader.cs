using UnityEngine;
using UnityEngine.SceneManagement;

/**
 *  画面遷移とURL開き機能
 */
public class SceneAndURLLoader : MonoBehaviour
{
    // インスペクター ---------------------------------
    // ↑ 外部からセットされるパラメタ ⊂２⊃

    // ↓ インスペクターに表示されるパラメタ ⊂２⊃

    // ↓ インスペクターに表示されないパラメタ ⊂２⊃

    // 変数 Valiables ---------------------------------

    // 定数 Const Variables ---------------------------

    // プライベート変数 Private Variables -------------
    private PauseMenu m_PauseMenu;

    // モノビへイビア Monobehavior---------------------
    private void Awake()
    {
        // A PauseMenu must exist on this object or a child, or SceneLoad fails at MenuOff.
        m_PauseMenu = GetComponentInChildren<PauseMenu>();
    }

    /// <summary>
    /// シーン遷移させます
    /// </summary>
    /// <param name="sceneName">遷移先のシーンの名前</param>
    public void SceneLoad(string sceneName)
    {
        // MenuOff is called before LoadScene, while the current scene's objects still exist.
        m_PauseMenu.MenuOff();
        // 指定シーンへ遷移
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// 開きたいURLを開く
    /// </summary>
    /// <param name="url">開きたいURL</param>
    public void LoadURL(string url)
    {
        Application.OpenURL(url);
    }
}
