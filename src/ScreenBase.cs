/*
 * Base for screens that register themselves with ScreenManager under screenID and get a
 * CameraAspecter attached if missing, with Load, Init and Close left as empty hooks.
 */
using UnityEngine;

public class ScreenBase : MonoBehaviour
{
    [SerializeField, Header("ScreenID")]
    protected int screenID = 0;

    public bool isInit = false;

    [SerializeField]
    protected GameObject[] MainObj;

    protected bool isActive = false;

    public GameObject thisObj { get { return gameObject; } }

    protected virtual void Awake()
    {
        ScreenManager.SetScreen(this.screenID, this);

        if (gameObject.GetComponent<CameraAspecter>() == null)
        {
            gameObject.AddComponent<CameraAspecter>();
        }
    }

    /// <summary>
    /// The flag is inverted, so passing true deactivates every non-null MainObj entry.
    /// </summary>
    public void SetActive(bool isHide)
    {
        isActive = !isHide;

        for (int i = 0; i < MainObj.Length; ++i)
        {
            if (MainObj[i] != null)
                MainObj[i].SetActive(isActive);
        }
    }

    public virtual void Load() { }

    public virtual void Init() { }

    public virtual void Close() { }
}
