using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class LevelReset : MonoBehaviour, IPointerClickHandler {
    public void OnPointerClick( PointerEventData data )
    {
        // GetSceneAt indexes loaded scenes, not build indices; with one scene loaded this reloads
        // it.
        SceneManager.LoadScene(SceneManager.GetSceneAt(0).name);  // ※0はmenuシーンの番号
    }

    // Update is called once per frame
    void Update () {
	
	}


}
