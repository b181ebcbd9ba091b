/*
 * Cycles through an array of camera objects, leaving exactly one active at a time and showing its
 * name in a Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraSwitch : MonoBehaviour {

    public GameObject[] objects;    // カメラを格納している配列
    public Text text;

    /// <summary>
    /// Starts at 0; OnEnable only shows that name and does not change which objects are active.
    /// </summary>
    private int m_CurrentActiveObject;  // いまアクティブにしているカメラの配列番号

    // 有効にするとき

    void OnEnable()
    {
        text.text = objects[m_CurrentActiveObject].name;
    }

    // 次のカメラへ切り替える
    public void NextCamera()
    {
        // 配列内の次のカメラをアクティブにする
        int nextActiveObject = m_CurrentActiveObject + 1 >= objects.Length ? 0 : m_CurrentActiveObject + 1;

        // The index wraps to 0 after the last element, so with three objects index 2 goes back to
        // 0.
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(i == nextActiveObject);
        }

        // アクティブにしているカメラの配列番号を更新
        m_CurrentActiveObject = nextActiveObject;
        text.text = objects[m_CurrentActiveObject].name;
    }
}
