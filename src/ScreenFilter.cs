/*
 * Holds one persistent switch for a filter overlay. The first instance survives scene loads and
 * later copies destroy themselves. SetFilter shows or hides filterObj and records the state that
 * isFilter returns.
 */
using UnityEngine;


public class ScreenFilter : MonoBehaviour
{
    [SerializeField]
    private GameObject filterObj;

    [SerializeField]
    private bool isFilterOn;

    private static ScreenFilter _instance;
    public static ScreenFilter instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    private void Awake()
    {
        //シングルトン設定
        //すでに存在していたら、自分自身を削除
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    private void OnValidate()
    {
        // Applies inspector changes to the overlay while editing.
        if (filterObj != null)
        {
            SetFilter(isFilterOn);
        }
    }

    public void SetFilter(bool flgOn)
    {
        isFilterOn = flgOn;
        filterObj.SetActive(flgOn);
    }

    public bool isFilter()
    {
        return isFilterOn;
    }
}
