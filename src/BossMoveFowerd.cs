/*
 * Moves the ObjectCharacter on this object or its children along its forward vector at speed units
 * per second, and calls DeleteEx on it once CameraRect finds its position outside the screen area
 * scaled by screenScaleBorder.
 */
using UnityEngine;
using Rensaren;

public class BossMoveFowerd : MonoBehaviour
{
    public float speed = 10;
    [SerializeField]
    float screenScaleBorder = 1.0f;
	// Update is called once per frame
	void Update ()
    {
        if (obj == null) return;

        //移動処理
        obj.SetPos(obj.pos + obj.forward * (speed * Time.deltaTime));

        Vector2 scale;
        if(!Singleton<CameraRect>.Instance.JudgeInScreen(obj.pos,out scale,screenScaleBorder))
        {
            obj.DeleteEx();
        }

    }

    private ObjectCharacter _obj;
    ObjectCharacter obj
    {
        get
        {
            if (_obj == null)
            {
                _obj = GetComponentInChildren<ObjectCharacter>();
            }
            return _obj;
        }
    }
}
