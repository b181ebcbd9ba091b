using UnityEngine;

public class BossMoveCircle : MonoBehaviour
{
    /// <summary>
    /// オブジェクトの開始地点の角度
    /// </summary>
    public float startAngle = 0;

    /// <summary>
    /// スクリーン外とみなす画面幅のサイズ(倍率)
    /// </summary>
    [SerializeField]
    private float screenScaleBorder = 1f;

    /// <summary>
    /// 回転する速度 [度数/s]
    /// </summary>
    public float rotateSpeed = 90;
    /// <summary>
    /// 半径が大きくなる速度 [u/s]
    /// </summary>
    public float radiusSpeed = 10;

    /// <summary>
    /// 初期位置
    /// </summary>
    private Vector3 startPos = Vector3.zero;
    /// <summary>
    /// 半径
    /// </summary>
    private float radius = 0;
    /// <summary>
    /// オブジェクトが有効になってからの時間 [s]
    /// </summary>
    private float enableTime = 0;

    /// <summary>
    /// ゲーム空間に対応するオブジェクト
    /// </summary>
    private ObjectCharacter _obj;
    /// <summary>
    /// ゲーム空間に対応するオブジェクト
    /// </summary>
    private ObjectCharacter obj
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

    /// <summary>
    /// 起動時のタイマーを初期化
    /// </summary>
    private void OnEnable()
    {
        //BulletGeneratorで生成された後にこのScriptが動くのでOnEnableでも問題無い
        enableTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        //起動直後に開始位置と開始角度を設定
        if (enableTime <= float.Epsilon)
        {
            //位置座標をセット
            startPos = obj.pos;
            startPos.z = 0;

            radius = 0;

            //角度の初期値
            obj.angle = Vector3.forward * startAngle;
        }

        //回転
        obj.angle += Vector3.forward * rotateSpeed * Time.deltaTime;

        radius += radiusSpeed * Time.deltaTime;

        // The object spirals outward, with its radius growing by radiusSpeed every second from the
        // stored centre.
        obj.SetPos(startPos + ObjectBase.RotateVector(Vector2.up, obj.angle.z) * radius);

        enableTime += Time.deltaTime;

        Vector2 outRect;

        if (Rensaren.Singleton<CameraRect>.Instance.JudgeInScreen(obj.pos, out outRect, screenScaleBorder) == false)
        {
            obj.DeleteEx();
        }
    }
}
