/*
 * Each frame, holds the ObjectCharacter on this object at a fixed z angle, moves it along its
 * forward vector at speed units per second, and calls DeleteEx once CameraRect finds it outside
 * the border-scaled screen.
 */
using UnityEngine;
using Rensaren;

public class BossMoveSimple : MonoBehaviour
{
    public float speed = 50;
    public float angle;
    [SerializeField]
    float screenScaleBorder = 1.0f;

    // Update is called once per frame
    void Update()
    {
        if (obj == null) return;

        obj.angle = Vector3.forward * angle;

        //移動処理
        obj.SetPos(obj.pos + obj.forward * (speed * Time.deltaTime));

        Vector2 scale;
        if (!Singleton<CameraRect>.Instance.JudgeInScreen(obj.pos, out scale, screenScaleBorder))
        {
            obj.DeleteEx();
        }

    }

    private ObjectCharacter _obj;
    public ObjectCharacter obj
    {
        get
        {
            if (_obj == null)
            {
                _obj = GetComponent<ObjectCharacter>();
            }
            return _obj;
        }
    }
}
